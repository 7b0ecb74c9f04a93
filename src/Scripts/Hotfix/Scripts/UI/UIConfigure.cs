/*
 * Maps each configured UI_Name to the layer it opens on and the location of its prefab, using a
 * static table that is filled once. UIConfigureInfo builds the location by appending the enum name
 * to UIManager.PrafebPath, so every prefab must be stored under its own name. ReadInfo returns
 * false and a null info for any name not in the table.
 */
using System.Collections.Generic;
using Hotfix;

namespace UI
{
    public class UIConfigureInfo
    {
        public UIParentType m_parentType;
        public string m_resourcePath;

        public UIConfigureInfo(UIParentType r_parentType, UI_Name r_name)
        {
            m_parentType = r_parentType;
            m_resourcePath = UIManager.PrafebPath + r_name;
        }
    }
    // UI配置表
    public static class UIConfigure
    {
        /// <summary>
        /// Only Node, on NORMAL, and Com_Loading, on DIALOG, are listed, so only these two get
        /// prefabs in Program.PutUIPrefab.
        /// </summary>
        private static readonly Dictionary<UI_Name, UIConfigureInfo> s_infos = new Dictionary<UI_Name, UIConfigureInfo>
        {
            { UI_Name.Node, new UIConfigureInfo(UIParentType.NORMAL, UI_Name.Node) },
            { UI_Name.Com_Loading, new UIConfigureInfo(UIParentType.DIALOG, UI_Name.Com_Loading) },
        };

        /// <summary>
        /// 读取UI配置
        /// </summary>
        public static bool ReadInfo(UI_Name r_name, out UIConfigureInfo r_info)
        {
            return s_infos.TryGetValue(r_name, out r_info);
        }
    }
}
