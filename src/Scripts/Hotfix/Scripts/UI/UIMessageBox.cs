/*
 * Drives a reusable popup. OnInit finds the text and buttons. ShowMessage fills the text, labels
 * the confirm button by type, stores the callbacks and shows the popup. A click hides it, then
 * runs the matching callback. OnInit must run before ShowMessage.
 */
using Hotfix;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UI
{
    // 弹窗类型
    public enum MEG_TYPE
    {
        COMMON = 0,
        RETRY = 1,
        COMFIRE = 2,
    }
    // 弹窗：确定按钮文字按类型设置，有取消回调时才显示取消按钮
    public class UIMessageBox : UIBase
    {
        /// <summary>
        /// Indexed by the MEG_TYPE value, so the entries must stay in enum order; a type without an
        /// entry throws.
        /// </summary>
        private static readonly string[] s_okTexts = { "确定", "重试", "确认" };
        private Text m_txtContent;
        private Button m_btnOk;
        private Button m_btnCancel;
        private UnityAction m_ok;
        private UnityAction m_cancel;

        public override void OnInit()
        {
            m_txtContent = transform.FindChildComponent<Text>("body/text");
            // The lambdas read the fields at click time, so they run the callbacks from the latest
            // ShowMessage call.
            m_btnOk = transform.GetAndClick("body/ok", () => OnClick(m_ok));
            m_btnCancel = transform.GetAndClick("body/cancel", () => OnClick(m_cancel));
        }
        public void ShowMessage(string r_content, UnityAction r_ok, MEG_TYPE r_type)
        {
            ShowMessage(r_content, r_ok, null, r_type);
        }
        public void ShowMessage(string r_content, UnityAction r_ok, UnityAction r_cancel, MEG_TYPE r_type)
        {
            m_txtContent.SetTextValue(r_content);
            m_ok = r_ok;
            m_cancel = r_cancel;
            m_btnOk.transform.FindChildComponent<Text>("text").SetTextValue(s_okTexts[(int)r_type]);
            m_btnCancel.SetIsActive(r_cancel != null);
            gameObject.SetActive(true);
        }
        // 点击后隐藏弹窗以便复用
        private void OnClick(UnityAction r_action)
        {
            gameObject.SetActive(false);
            if (r_action != null)
            {
                r_action();
            }
        }
    }
}
