// The host's part, done here in place of Unity: what the editor, the built asset bundles and the player
// would do for the Hotfix scripts, and no more.
using System;
using System.Reflection;
using GM_Bridge;
using Hotfix;
using UI;
using UnityEngine;
using UnityEngine.UI;
using YooAsset;

namespace Example
{
    public static class Program
    {
        /// <summary>
        /// The package is filled first so that every prefab is already registered when BuildRoot
        /// runs the first frame of the UIManager it attaches.
        /// </summary>
        public static UIManager Boot(int r_width = 1920, int r_height = 1080)
        {
            CreatePackage();
            return BuildRoot(r_width, r_height);
        }
        /// <summary>
        /// 资源包：每个UI的空白占位预制体（无美术资源）
        /// </summary>
        public static void CreatePackage()
        {
            ResourcePackage package = YooAssets.CreatePackage(Config.PackageName);
            // Every UI_Name value is tried, but PutUIPrefab skips names that have no UIConfigure
            // entry, so with the current table only Node and Com_Loading get a blank prefab.
            foreach (UI_Name name in Enum.GetValues(typeof(UI_Name)))
            {
                PutUIPrefab(name, typeof(UIBase));
            }
            // The message box is built by hand because it needs body/text, body/ok with a Button
            // and its own text child, and body/cancel, which are the paths that Main and
            // PrintLayers look up.
            GameObject box = new GameObject("UIMessageBox", typeof(RectTransform), typeof(UIMessageBox));
            Transform body = box.transform.CreateEmptyChild("body");
            body.CreateEmptyChild("text").gameObject.AddComponent<Text>();
            Transform ok = body.CreateEmptyChild("ok");
            ok.gameObject.AddComponent<Button>();
            ok.CreateEmptyChild("text").gameObject.AddComponent<Text>();
            body.CreateEmptyChild("cancel").gameObject.AddComponent<Button>();
            package.AddAsset(UIManager.PrafebPath + "Common/UIMessageBox", box);
        }
        /// <summary>
        /// 放入UI的占位预制体：挂r_uiType组件，带"body"子节点
        /// </summary>
        public static void PutUIPrefab(UI_Name r_name, Type r_uiType)
        {
            UIConfigureInfo info;
            // When ReadInfo returns false, nothing is added, and no prefab exists at that name's
            // location.
            if (UIConfigure.ReadInfo(r_name, out info))
            {
                // r_uiType is attached when the object is created, and the object takes the enum
                // name, which matches the last part of info.m_resourcePath.
                GameObject ui = new GameObject(r_name.ToString(), typeof(RectTransform), r_uiType);
                new GameObject("body", typeof(RectTransform)).transform.SetParent(ui.transform);
                YooAssets.GetPackage(Config.PackageName).AddAsset(info.m_resourcePath, ui);
            }
        }
        /// <summary>
        /// 场景里的UI根节点：相机、画布及三个挂点，运行第一帧
        /// </summary>
        public static UIManager BuildRoot(int r_width, int r_height)
        {
            Screen.SetResolution(r_width, r_height, true);
            Camera camera = new GameObject("UICamera", typeof(Camera)).GetComponent<Camera>();
            GameObject root = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas), typeof(CanvasScaler));
            // The canvas takes the requested resolution, which is 1920 by 1080 with the default
            // arguments.
            root.GetComponent<RectTransform>().sizeDelta = new Vector2(r_width, r_height);
            // Three empty layer children are created under the canvas, in the order normal, game,
            // dialog.
            foreach (string layer in new[] { "normal", "game", "dialog" })
            {
                root.transform.CreateEmptyChild(layer);
            }
            root.AddComponent<ResManager>();
            UIManager manager = root.AddComponent<UIManager>();
            // 场景序列化的字段
            typeof(UIManager).GetField("mCamera", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(manager, camera);
            typeof(UIManager).GetField("m_canvas", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(manager, root.GetComponent<Canvas>());
            // The frame runs only after the camera and canvas are assigned, so the manager's
            // per-frame code already sees both.
            PlayerLoop.RunFrame();
            return manager;
        }

        static void Main()
        {
            UIManager manager = Boot();
            manager.ShowUI(UI_Name.Com_Loading);
            // Each callback prints to the console, so the output after the click shows which one
            // ran.
            manager.ShowMessageBox("网络连接失败，是否重试？", () => Console.WriteLine("OK action: reconnecting"), () => Console.WriteLine("Cancel action"), MEG_TYPE.RETRY);
            PrintLayers(manager);
            Console.WriteLine("-- click OK");
            // The "(Clone)" suffix comes from instantiating the prefab named UIMessageBox. onClick
            // is invoked directly, without any input event.
            manager.GetUIParent(UIParentType.DIALOG).Find("UIMessageBox(Clone)/body/ok").GetComponent<Button>().onClick.Invoke();
            // One more frame runs before the second listing, so the layers are printed after the
            // click and that frame.
            PlayerLoop.RunFrame();
            PrintLayers(manager);
        }
        static void PrintLayers(UIManager r_manager)
        {
            // This steps through every enum value from NORMAL up to, but not including, MAX, which
            // assumes the values are consecutive.
            for (UIParentType type = UIParentType.NORMAL; type < UIParentType.MAX; type++)
            {
                Transform layer = r_manager.GetUIParent(type);
                Console.WriteLine(type + ":");
                for (int i = 0; i < layer.childCount; i++)
                {
                    Transform child = layer.GetChild(i);
                    Console.WriteLine("  " + child.name + (child.gameObject.activeSelf ? " (shown)" : " (hidden)"));
                    // Unity's Object-to-bool conversion is used as a null check here, so only
                    // message boxes print their text, OK label and cancel visibility.
                    if (child.GetComponent<UIMessageBox>())
                    {
                        Transform body = child.Find("body");
                        Console.WriteLine("    text: " + body.FindChildComponent<Text>("text").GetTextValue() + ", OK: " + body.FindChildComponent<Text>("ok/text").GetTextValue() + ", cancel shown: " + body.Find("cancel").gameObject.activeSelf);
                    }
                }
            }
        }
    }
}
