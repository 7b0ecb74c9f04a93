/*
 * Opens, caches and destroys UI prefabs under a Canvas, with one instance per UI_Name. Start calls
 * OnInit, which finds one layer node per UIParentType under the canvas and sets the CanvasScaler
 * match, so layer lookups belong after Start. ShowUI and ShowUIAsync read each screen's prefab
 * path and layer from UIConfigure, then reuse a cached instance or load one through ResManager.
 * InitUI then parents the screen to its layer, stretches it to full size and brings it to the
 * front. Hiding destroys the instance and drops it from the cache, while message boxes are pooled
 * separately under the DIALOG layer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UI;
using UnityEngine.Events;

namespace Hotfix {
    // UI界面挂点类型
    public enum UIParentType
    {
        NORMAL = 0,//正常界面挂点
        GAME = 1,//游戏界面挂点
        DIALOG = 2,//DIALOG界面挂点
        /// <summary>
        /// MAX is counted by GetEnumLength, so OnInit also looks up a "max" child; if that child is
        /// absent the slot stays null and GetUIParent falls back to the canvas.
        /// </summary>
        MAX,
    }
    public class UIManager : MonoBehaviour
    {
        public static UIManager Instance { get { return _instance; } }
        static UIManager _instance;
        /// <summary>
        /// Prefix for the message box prefab: with "Common/UIMessageBox" appended it gives
        /// "Assets/Prafeb/UI/Common/UIMessageBox".
        /// </summary>
        public static readonly string PrafebPath = "Assets/Prafeb/UI/";
        /// <summary>
        /// Cache of live screens keyed by name, at most one instance per key, which ShowUI reuses
        /// and HideUI destroys.
        /// </summary>
        Dictionary<UI_Name, UIBase> m_vUIList = new Dictionary<UI_Name, UIBase>();
        //需要设置相机
        [SerializeField]
        private Camera mCamera;
        [SerializeField]
        private Canvas m_canvas;
        private Transform[] m_transUIParentArray;
        public const float fringeNor = 20f;
        float mUpdateTm = 0;
        private ScreenOrientation mScreenOri = ScreenOrientation.LandscapeLeft;
        private void Awake() {
            _instance = this;
        }
        // Use this for initialization
        void Start() {
            OnInit();
        }
        void Update()
        {
            // Frame time accumulates so the code after the check runs at most once every 0.2
            // seconds.
            mUpdateTm += Time.deltaTime;
            if (mUpdateTm < 0.2f)
                return;

            mUpdateTm = 0f;
            if (GameConfig.IPHONE_X == false) {
                return;
            }
        }
        private void UpdateUIorirntation(Transform tran) {

            // Only a child named "body" is inset; screens without one stay as InitUI stretched
            // them.
            Transform child = tran.Find("body");
            if (child == null) {
                return;
            }
            RectTransform rect = child.GetComponent<RectTransform>();
            int mask = GameConfig.IPHONE_fringeMask;
            // The notch side gets GameConfig.IPHONE_fringeMask and the other side fringeNor (20).
            // With a mask of 80 in LandscapeLeft, offsetMin (80,0) and offsetMax (-20,0) pull the
            // body 80 units in from the left and 20 from the right. Any other orientation clears
            // both insets.
            if (mScreenOri == ScreenOrientation.LandscapeRight) {

                rect.offsetMin = new Vector2(fringeNor, 0);
                rect.offsetMax = new Vector2(-mask, 0);
            } else if (mScreenOri == ScreenOrientation.LandscapeLeft) {
                rect.offsetMin = new Vector2(mask, 0);
                rect.offsetMax = new Vector2(-fringeNor, 0);
            } else {
                rect.offsetMin = Vector2.zero;
                rect.offsetMax = Vector2.zero;
            }
        }
        private void OnInit()
        {

            //UI父级初始化 
            m_transUIParentArray = new Transform[Helper.GetEnumLength<UIParentType>()];
            for (int i = 0; i < m_transUIParentArray.Length; i++)
            {
                // Layer nodes are found by lowercased enum name ("normal", "game", "dialog"); Find
                // without a slash checks only direct children of the canvas.
                string name = ((UIParentType)i).ToString().ToLower();
                m_transUIParentArray[i] = m_canvas.transform.Find(name);
            }

            CanvasScaler scaler = m_canvas.GetComponent<CanvasScaler>();

            Vector2 deta = m_canvas.GetComponent<RectTransform>().sizeDelta;
            // Compares the canvas size to a 1920×1080 reference. A 2400×1080 canvas gives tw 1.25
            // ≥ th 1, so matchWidthOrHeight = 1 scales by height. A 1920×1440 canvas gives tw 1 <
            // th 1.33, so 0 scales by width.
            float tw = deta.x / 1920.0f;
            float th = deta.y / 1080.0f;

            float m = 0;
            if (tw >= th)
            {
                m = 1f;
            }
            scaler.matchWidthOrHeight = m;

        }
        /// <summary>
        /// 获取UICamera
        /// </summary>
        /// <returns></returns>
        public Camera GetCamera()
        {
            return mCamera;
        }
        /// <summary>
        /// 获取UI父级
        /// </summary>
        /// <param name="r_type"></param>
        /// <returns></returns>
        public Transform GetUIParent(UIParentType r_type)
        {
            // Falls back to the canvas root when OnInit hasn't run, the index is past the array,
            // or that layer node is missing; returns null only when no canvas is assigned.
            if (m_transUIParentArray != null)
            {
                int index = (int)r_type;
                if (index < m_transUIParentArray.Length)
                {
                    if (m_transUIParentArray[index] != null)
                    {
                        return m_transUIParentArray[index];
                    }
                }
            }
            if (m_canvas != null)
            {
                return m_canvas.transform;
            }
            return null;
        }
        /// <summary>
        /// 上下脚本的初始化
        /// </summary>
        /// <param name="r_key"></param>
        /// <param name="r_parent"></param>
        /// <param name="ret"></param>
        public void InitUI(UI_Name r_key, UIParentType r_parent, UIBase ret)
        {
            ret.m_uiName = r_key;
            ret.m_parentType = r_parent;
            // Runs on every show, cached screens included, so showing a screen again re-parents it
            // and moves it to the end of its layer's draw order, on top.
            ret.transform.SetParent(GetUIParent(r_parent));
            ret.transform.SetAsLastSibling();
            RectTransform rect = ret.GetComponent<RectTransform>();
            // Anchors from zero to one with zero offsets stretch the screen over its whole parent.
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            rect.offsetMin = Vector2.zero;
            rect.offsetMax = Vector2.zero;
            rect.localScale = Vector3.one;
            rect.localPosition = Vector3.zero;
            if (GameConfig.IPHONE_X == true) {
                UpdateUIorirntation(ret.transform);
            }
        }
        #region --------ShowUI/HideUI/GetUI-----------
        /// <summary>
        /// 获取 UIBase 子类
        /// </summary>
        public UIBase ShowUI(UI_Name r_type)
        {
            UIConfigureInfo info;
            if (UIConfigure.ReadInfo(r_type, out info))
            {
                // A cached screen is only re-parented and raised; OnInit runs once, right after
                // creation.
                if (m_vUIList.ContainsKey(r_type))
                {
                    InitUI(r_type, info.m_parentType, m_vUIList[r_type]);
                    return m_vUIList[r_type];
                }
                else
                {
                    UIBase ui = CreatePoolUnit(r_type, info);
                    if (ui != null)
                    {
                        ui.OnInit();
                        return ui;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 获取 UIBase 子类  泛型 T
        /// </summary>
        public TUI ShowUI<TUI>(UI_Name r_type) where TUI : UIBase
        {
            UIBase ui = ShowUI(r_type);
            // Logs and returns null both when the screen couldn't be shown and when it isn't a
            // TUI.
            if (ui && ui is TUI)
            {
                return ui as TUI;
            }
            Debug.Log(r_type.ToString() + "--转换失败---");
            return null;
        }
        //创建bundle类型对象
        private UIBase CreatePoolUnit(UI_Name r_key, UIConfigureInfo info)
        {

            // Loads the prefab synchronously, so the caller waits until ResManager has it.
            var ins = ResManager.Instance.GetSync<GameObject>(info.m_resourcePath);
            if (ins == null) {
                Debug.Log("未加载到预制体：" + info.m_resourcePath);
                return null;
            }
            

            UIBase ret = GameObject.Instantiate<GameObject>(ins).GetComponent<UIBase>();
            
            if (ret != null)
            {
                // Dictionary.Add throws on a duplicate key; ShowUI reaches this only when the name
                // is not cached.
                m_vUIList.Add(r_key, ret);
                InitUI(r_key, info.m_parentType, ret);
                return ret;
            }

            return null;
        }
        public void ShowUIAsync<TUI>(UI_Name r_type, System.Action<TUI> r_Completed = null) where TUI : UIBase
        {
            UIConfigureInfo info;
            if (UIConfigure.ReadInfo(r_type, out info))
            {
                if (m_vUIList.ContainsKey(r_type))
                {
                    InitUI(r_type, info.m_parentType, m_vUIList[r_type]);
                    // The callback runs here, before ShowUIAsync returns, whereas a fresh load
                    // calls it later from the loading coroutine.
                    if (r_Completed != null)
                    {
                        r_Completed(m_vUIList[r_type] as TUI);
                    }
                }
                else
                {
                    CreatePoolUnitAsync<TUI>(r_type, info, r_Completed);
                }
            }
            else
            {
                // A name missing from UIConfigure is reported as null through the callback.
                if (r_Completed != null)
                {
                    r_Completed(null);
                }
            }
        }
        private void CreatePoolUnitAsync<TUI>(UI_Name uiName, UIConfigureInfo info, System.Action<TUI> r_Completed) where TUI : UIBase
        {
            // No callback is made if the prefab fails to load or has no UIBase.
            ResManager.Instance.GetAsync<GameObject>(info.m_resourcePath, r_load =>
            {

                // 加载期间已被创建，复用
                if (m_vUIList.ContainsKey(uiName))
                {
                    // When two requests for the same screen overlap, the later completion finds
                    // the first one's entry, and routing back through ShowUIAsync reuses it
                    // instead of adding a duplicate key.
                    ShowUIAsync(uiName, r_Completed);
                    return;
                }
                if (r_load)
                {
                    UIBase ret = GameObject.Instantiate<GameObject>(r_load).GetComponent<UIBase>();
                    if (ret != null)
                    {
                        m_vUIList.Add(uiName, ret);
                        InitUI(uiName, info.m_parentType, ret);
                        ret.OnInit();
                        if (r_Completed != null)
                        {
                            r_Completed(ret as TUI);
                        }
                    }
                }
            });
        }
        /// <summary>
        ///隐藏ui
        /// </summary>
        /// <param name="r_type"></param>
        public bool HideUI(UI_Name r_type)
        {
            // Returns false when the name isn't open; otherwise the instance is destroyed, not
            // just hidden, so the next ShowUI loads it again.
            if (m_vUIList.ContainsKey(r_type))
            {
                HideUI(m_vUIList[r_type]);
                return true;
            }
            return false;
        }

        public void HideUI(UIBase r_ui)
        {
            if (r_ui == null)
            {
                return;
            }
            bool isContian = false;
            // Tries the name stored by InitUI first; the value scan covers an instance whose
            // stored name doesn't match its cache key.
            if (m_vUIList.ContainsKey(r_ui.m_uiName))
            {
                m_vUIList.Remove(r_ui.m_uiName);
                isContian = true;
            }
            if (!isContian)
            {
                foreach (var item in m_vUIList)
                {
                    if (item.Value == r_ui)
                    {
                        m_vUIList.Remove(item.Key);
                        // Leaving the loop right after Remove is required, because changing a
                        // Dictionary during foreach invalidates the enumerator.
                        break;
                    }
                }
            }

            // The object is destroyed even when it wasn't in the cache.
            if (r_ui.gameObject != null)
            {
                GameObject.Destroy(r_ui.gameObject);
            }
        }
        /// <summary>
        /// 销毁所有UI预设
        /// </summary>
        public void HideAllUI()
        {
            // Destroy takes effect at the end of the frame, so childCount and GetChild(i) stay
            // stable while the loop below walks each layer.
            foreach (var item in m_vUIList)
            {
                if (item.Value.gameObject != null)
                {
                    GameObject.Destroy(item.Value.gameObject);
                }
            }
            // Children the cache doesn't track, pooled message boxes among them, are destroyed
            // too; the array is read without a null check, so OnInit must have run.
            for (int index = 0; index < m_transUIParentArray.Length; index++)
            {
                Transform parent = m_transUIParentArray[index];
                if (parent == null)
                {
                    continue;
                }
                int cCount = parent.childCount;
                if (cCount > 0)
                {
                    for (int i = 0; i < cCount; i++)
                    {
                        Transform trans = parent.GetChild(i);
                        if (trans)
                        {
                            //切换场景不能使用DestroyImmediate
                            GameObject.Destroy(trans.gameObject);
                        }
                    }
                }
            }
            m_vUIList.Clear();
            // The pool list is emptied because its boxes were destroyed above; the loaded prefab
            // in _messageBox is kept.
            _msgBoxList.Clear();
        }
        /// <summary>
        /// 获取ui
        /// </summary>
        /// <typeparam name="TUI"></typeparam>
        /// <param name="r_type"></param>
        /// <returns></returns>
        public TUI GetUI<TUI>(UI_Name r_type) where TUI : UIBase
        {
            // Lookup only, never loading or creating; a screen of another type gives null.
            UIBase ui = GetUI(r_type);
            if (ui)
            {
                return ui as TUI;
            }
            return null;
        }
        /// <summary>
        ///获取ui
        /// </summary>
        /// <param name="r_type"></param>
        /// <returns></returns>
        public UIBase GetUI(UI_Name r_type)
        {
            if (m_vUIList.ContainsKey(r_type))
            {
                return m_vUIList[r_type];
            }
            return null;
        }
        #endregion
        #region 策划设置的 tips弹窗（弹窗上有两个按钮 支持自定义)
        /// <summary>
        ///  内置弹窗
        /// </summary>
        /// <param name="r_def"></param>
        /// <param name="r_core"></param>
        /// <param name="r_coreVars"></param>
        public void ShowMessageBox(string content, UnityAction ok, MEG_TYPE type = MEG_TYPE.COMMON)
        {
            // Each call takes a box from LoadMessageBox, so several boxes can be open at once, the
            // newest on top.
            LoadMessageBox().ShowMessage(content, ok, type);
        }
        public void ShowMessageBox(string content, UnityAction ok, UnityAction cancel, MEG_TYPE type = MEG_TYPE.COMMON)
        {
            LoadMessageBox().ShowMessage(content, ok, cancel, type);
        }
        #endregion
        private GameObject _messageBox;
        readonly List<GameObject> _msgBoxList = new List<GameObject>();
        // 显示私有化,不能直接new Object级别的弹框
        private UIMessageBox LoadMessageBox() {
            // The prefab is loaded once and kept for later calls.
            if (_messageBox == null) {
                string p = PrafebPath + "Common/UIMessageBox";
                _messageBox = ResManager.Instance.GetSync<GameObject>(p);
            }
            GameObject res = null;
            for (int i = 0; i < _msgBoxList.Count; i++) {
                var item = _msgBoxList[i];
                // An instance is reused only while its GameObject is inactive; every active box
                // counts as in use.
                if (item.activeSelf == false) {
                    res = item;
                    break;
                }
            }
            if (res == null) {
                res = GameObject.Instantiate(_messageBox, GetUIParent(UIParentType.DIALOG));
                _msgBoxList.Add(res);
                // OnInit runs once per instance, at creation, not on reuse.
                res.GetComponent<UIMessageBox>().OnInit();
            }
            // Moved to the end of the DIALOG layer so the newest box draws over earlier ones.
            res.transform.SetAsLastSibling();
            return res.GetComponent<UIMessageBox>();
        }
    }
}
