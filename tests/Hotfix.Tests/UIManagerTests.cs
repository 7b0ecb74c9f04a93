/*
 * Drives UIManager through the stub engine and the stub frame loop. xUnit builds a new test class
 * for each test, so every test boots a fresh manager with Program.Boot. The constructor registers
 * a CountingUI prefab for UI_Name.Node, so OnInit calls can be counted, and caches the NORMAL and
 * DIALOG layers. The tests cover layer and camera lookup, canvas scaling, synchronous and
 * asynchronous showing with reuse, lookup by name and type, and hiding, where destroyed UIs leave
 * their layer only after PlayerLoop.RunFrame. They also cover the iPhone X fringe offsets and the
 * pooled message boxes in the dialog layer.
 */
using Example;
using GM_Bridge;
using UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using YooAsset;

namespace Hotfix.Tests
{
    // 记录OnInit次数的界面，放在Node的预制体上
    public class CountingUI : UIBase
    {
        /// <summary>
        /// Counts OnInit calls, so the tests can show that reusing an open UI does not initialize
        /// it again.
        /// </summary>
        public int m_inits;
        public override void OnInit() { m_inits++; }
    }

    public class UIManagerTests
    {
        private readonly UIManager m_manager = Program.Boot();
        private readonly Transform m_normal;
        private readonly Transform m_dialog;

        public UIManagerTests()
        {
            Program.PutUIPrefab(UI_Name.Node, typeof(CountingUI));
            m_normal = m_manager.GetUIParent(UIParentType.NORMAL);
            m_dialog = m_manager.GetUIParent(UIParentType.DIALOG);
        }

        /// <summary>
        /// Message boxes are children of the dialog layer in creation order. Each has a body
        /// holding text, ok and cancel.
        /// </summary>
        private Transform Box(int r_index) { return m_dialog.GetChild(r_index).Find("body"); }
        private void Click(int r_index, string r_button) { Box(r_index).Find(r_button).GetComponent<Button>().onClick.Invoke(); }

        [Fact]
        public void BootFindsLayersAndScales()
        {
            Assert.Equal("normal", m_normal.name);
            Assert.Equal("game", m_manager.GetUIParent(UIParentType.GAME).name);
            Assert.Equal("dialog", m_dialog.name);
            Assert.Equal("Canvas", m_manager.GetUIParent(UIParentType.MAX).name);
            Assert.Equal("UICamera", m_manager.GetCamera().name);
            Assert.Same(m_manager, UIManager.Instance);
            Assert.Equal(1f, m_manager.GetComponent<CanvasScaler>().matchWidthOrHeight);
            // In matchWidthOrHeight, 1 matches height and 0 matches width. A 1440x1080 screen is
            // expected to switch to width, unlike the default boot.
            Assert.Equal(0f, Program.Boot(1440, 1080).GetComponent<CanvasScaler>().matchWidthOrHeight);
        }

        [Fact]
        public void ShowUICreatesThenReuses()
        {
            CountingUI node = m_manager.ShowUI<CountingUI>(UI_Name.Node);
            Assert.Same(m_normal, node.transform.parent);
            Assert.Equal(UI_Name.Node, node.m_uiName);
            Assert.Equal(1, node.m_inits);
            RectTransform rect = node.GetComponent<RectTransform>();
            Assert.Equal(Vector2.one, rect.anchorMax);
            Assert.Equal(Vector2.zero, rect.offsetMin);
            // Showing an open UI again returns the same instance, and the init count stays at 1.
            Assert.Same(node, m_manager.ShowUI(UI_Name.Node));
            Assert.Equal(1, node.m_inits);

            UIBase loading = m_manager.ShowUI(UI_Name.Com_Loading);
            Assert.Equal(UIParentType.DIALOG, loading.m_parentType);
            // Showing Com_Loading after the message box is expected to move it back to the last,
            // topmost child of the dialog layer.
            m_manager.ShowMessageBox("tip", null);
            Assert.Same(loading, m_manager.ShowUI(UI_Name.Com_Loading));
            Assert.Same(loading.transform, m_dialog.GetChild(m_dialog.childCount - 1));
        }

        [Fact]
        public void ShowUIFailures()
        {
            // Asking for Com_Loading as CountingUI fails the cast, logs it and gives null. An
            // undefined name gives null too.
            Assert.Contains("Com_Loading--转换失败---", HelperTests.Capture(() => Assert.Null(m_manager.ShowUI<CountingUI>(UI_Name.Com_Loading))));
            Assert.Null(m_manager.ShowUI((UI_Name)99));

            // A root built over a freshly created package cannot load the prefab, so it logs the
            // asset path and gives null.
            YooAssets.CreatePackage(Config.PackageName);
            UIManager manager = Program.BuildRoot(1920, 1080);
            Assert.Contains("未加载到预制体：Assets/Prafeb/UI/Node", HelperTests.Capture(() => Assert.Null(manager.ShowUI(UI_Name.Node))));
        }

        [Fact]
        public void ShowUIAsyncCallsBackAfterLoad()
        {
            CountingUI loaded = null, twice = null;
            // Neither callback runs until a frame passes. Both requests then get one instance,
            // initialized once.
            m_manager.ShowUIAsync<CountingUI>(UI_Name.Node, r_ui => loaded = r_ui);
            m_manager.ShowUIAsync<CountingUI>(UI_Name.Node, r_ui => twice = r_ui);
            Assert.Null(loaded);
            PlayerLoop.RunFrame();
            Assert.Same(m_normal, loaded.transform.parent);
            Assert.Same(loaded, twice);
            Assert.Equal(1, loaded.m_inits);

            CountingUI again = null;
            // Once the UI is loaded, the callback runs at once. An undefined name calls back at
            // once with null.
            m_manager.ShowUIAsync<CountingUI>(UI_Name.Node, r_ui => again = r_ui);
            Assert.Same(loaded, again);
            bool called = false;
            m_manager.ShowUIAsync<CountingUI>((UI_Name)99, r_ui => called = r_ui == null);
            Assert.True(called);
        }

        [Fact]
        public void GetUI()
        {
            Assert.Null(m_manager.GetUI(UI_Name.Node));
            UIBase node = m_manager.ShowUI(UI_Name.Node);
            Assert.Same(node, m_manager.GetUI(UI_Name.Node));
            Assert.Same(node, m_manager.GetUI<CountingUI>(UI_Name.Node));
            Assert.Null(m_manager.GetUI<UIMessageBox>(UI_Name.Node));
        }

        [Fact]
        public void HideUIAndHideAllUI()
        {
            UIBase node = m_manager.ShowUI(UI_Name.Node);
            // Hiding reports true only the first time. The destroyed UI reads as null at once, but
            // it is removed from its layer only by the next RunFrame.
            Assert.True(m_manager.HideUI(UI_Name.Node));
            Assert.False(m_manager.HideUI(UI_Name.Node));
            Assert.True(node == null);
            Assert.Null(m_manager.GetUI(UI_Name.Node));
            UIBase loading = m_manager.ShowUI(UI_Name.Com_Loading);
            m_manager.HideUI(loading);
            Assert.Null(m_manager.GetUI(UI_Name.Com_Loading));
            PlayerLoop.RunFrame();
            Assert.Equal(0, m_normal.childCount + m_dialog.childCount);

            m_manager.ShowUI(UI_Name.Node);
            m_manager.ShowUI(UI_Name.Com_Loading);
            m_manager.ShowMessageBox("tip", null);
            // HideAllUI is expected to clear the message boxes too, so the next message box is
            // created fresh at index 0.
            m_manager.HideAllUI();
            PlayerLoop.RunFrame();
            Assert.Equal(0, m_normal.childCount + m_dialog.childCount);
            Assert.Null(m_manager.GetUI(UI_Name.Com_Loading));
            m_manager.ShowMessageBox("again", null);
            Assert.Equal("again", Box(0).FindChildComponent<Text>("text").GetTextValue());
        }

        [Fact]
        public void IphoneXFringe()
        {
            // IPHONE_X is static, so it is reset in finally to keep other tests on the default
            // layout.
            GameConfig.IPHONE_X = true;
            try
            {
                RectTransform body = m_manager.ShowUI(UI_Name.Node).transform.Find("body").GetComponent<RectTransform>();
                // With the flag set, the body's left edge is inset by IPHONE_fringeMask and its
                // right edge by 20.
                Assert.Equal(new Vector2(GameConfig.IPHONE_fringeMask, 0), body.offsetMin);
                Assert.Equal(new Vector2(-20, 0), body.offsetMax);
            }
            finally
            {
                GameConfig.IPHONE_X = false;
            }
        }

        [Fact]
        public void MessageBox()
        {
            string said = "";
            m_manager.ShowMessageBox("first", () => said += "ok1");
            Assert.Equal("first", Box(0).FindChildComponent<Text>("text").text);
            Assert.Equal("确定", Box(0).FindChildComponent<Text>("ok/text").text);
            // The default box shows only an ok button.
            Assert.False(Box(0).Find("cancel").gameObject.activeSelf);
            Click(0, "ok");
            // Clicking ok deactivates the box rather than destroying it, so it stays at index 0
            // for reuse.
            Assert.False(m_dialog.GetChild(0).gameObject.activeSelf);
            Assert.Equal("ok1", said);

            // The inactive box is reused, so the count stays 1. RETRY shows cancel and relabels
            // ok.
            m_manager.ShowMessageBox("second", () => said += "ok2", () => said += "cancel2", MEG_TYPE.RETRY);
            Assert.Equal(1, m_dialog.childCount);
            Assert.True(m_dialog.GetChild(0).gameObject.activeSelf);
            Assert.Equal("重试", Box(0).FindChildComponent<Text>("ok/text").text);
            Assert.True(Box(0).Find("cancel").gameObject.activeSelf);

            // A box is still open, so a second one is created. Clicking cancel on the first and ok
            // on the second gives ok1cancel2ok3.
            m_manager.ShowMessageBox("third", () => said += "ok3", MEG_TYPE.COMFIRE);
            Assert.Equal(2, m_dialog.childCount);
            Assert.Equal("确认", Box(1).FindChildComponent<Text>("ok/text").text);
            Click(0, "cancel");
            Click(1, "ok");
            Assert.Equal("ok1cancel2ok3", said);
        }
    }
}
