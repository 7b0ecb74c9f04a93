/*
 * A base component for UI screens: it holds the screen's name and layer, and has an overridable
 * OnInit that is empty here.
 */
using Hotfix;
using UnityEngine;

namespace UI
{
    /// <summary>
    /// UI界面基类
    /// </summary>
    public class UIBase : MonoBehaviour
    {
        public UI_Name m_uiName;
        public UIParentType m_parentType;

        /// <summary>
        /// 界面初始化
        /// </summary>
        public virtual void OnInit()
        {
        }
    }
}
