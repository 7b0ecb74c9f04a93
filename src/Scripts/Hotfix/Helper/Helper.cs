/*
 * Static extension helpers for Unity objects and strings, with no shared state. Many helpers
 * accept a null receiver and return null, empty or a default instead of throwing. Several build on
 * each other: the GameObject lookup overloads unwrap to the Transform ones, CreateEmptyChild calls
 * ResetPosAulerScale, StringToPosition uses ToFloat, NumberToFont uses ToInt, and the JSONNode
 * converters convert the node to a string and reuse the string parsers. The rest cover URL query
 * parsing, list-valued dictionaries, Chinese numeral output, emoji stripping and enum parsing.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using SimpleJson;

namespace Hotfix
{
    public static class Helper
    {
        /// <summary>
        /// 获取枚举长度
        /// </summary>
        public static int GetEnumLength<T>()
        {
            // Counts every declared member of T, sentinels included; UIParentType gives 4 because
            // MAX is counted.
            int length = 0;
            var inst = Enum.GetValues(typeof(T));
            if (inst != null)
            {
                length = inst.Length;
            }
            return length;
        }

        #region  ==================  Find 查找子节点  ====================

        /// <summary>
        /// 获取子节点component
        /// </summary>
        /// <typeparam name="T">组件类型</typeparam>
        /// <param name="go">父节点</param>
        /// <param name="r_name">名称</param>
        /// <returns>组件</returns>
        public static T Find<T>(UnityEngine.Transform go, string r_name) where T : Component
        {
            // Transform.Find takes a slash-separated path relative to go, such as "body/title",
            // and follows only that path rather than searching the subtree; go must not be null,
            // and a missing node gives default(T), which is null.
            Transform trans = go.Find(r_name);
            if (trans != null)
            {
                return trans.GetComponent<T>();
            }
            return default(T);
        }
        #endregion
        #region  ==================  IsActive  ====================
        /// <summary>
        /// 获取compoent节点是否激活
        /// </summary>
        /// <param name="r_com"></param>
        /// <returns></returns>
        public static bool GetIsActive<T>(this T r_com) where T : Component
        {
            // activeSelf reads only this object's own flag, so an object under an inactive parent
            // still returns true; a null component returns false.
            return r_com != null && r_com.gameObject.activeSelf;
        }
        /// <summary>
        /// 设置是否激活
        /// </summary>
        /// <param name="r_com"></param>
        /// <param name="r_active"></param>
        public static void SetIsActive<T>(this T r_com, bool r_active) where T : Component
        {
            // A null component is ignored, so the result of a failed lookup can be passed straight
            // in.
            if (r_com != null)
            {
                r_com.gameObject.SetActive(r_active);
            }
        }
        //===============GameObject=============
        /// <summary>
        /// 获取GameObject是否激活
        /// </summary>
        /// <param name="r_com"></param>
        /// <returns></returns>
        public static bool GetIsActive(this GameObject r_com)
        {
            // Same rule as the component overload; gameObject on a GameObject is the object
            // itself.
            return r_com != null && r_com.gameObject.activeSelf;
        }
        /// <summary>
        /// 设置是否激活
        /// </summary>
        /// <param name="r_com"></param>
        /// <param name="r_active"></param>
        public static void SetIsActive(this GameObject r_com, bool r_active)
        {
            if (r_com != null)
            {
                r_com.gameObject.SetActive(r_active);
            }
        }

        #endregion

        /// <summary>
        /// 根据路径找子节点控件,并且设置监听事件
        /// </summary>
        /// <param name="r_form"></param>
        /// <param name="r_fullName"></param>
        /// <param name="r_action"></param>
        /// <returns></returns>
        public static Button GetAndClick(this Transform r_form, string r_fullName, UnityAction r_action)
        {
            // Returns null without logging for a null parent or empty path, and logs only when the
            // path is not found. The listener is added rather than replaced, so two calls on the
            // same button run r_action twice per click.
            if (r_form != null)
            {
                if (!string.IsNullOrEmpty(r_fullName))
                {
                    Transform trans_target = r_form.Find(r_fullName);
                    if (trans_target != null)
                    {
                        Button btn = trans_target.GetComponent<Button>();
                        btn.onClick.AddListener(r_action);
                        return btn;
                    }
                    else
                    {
                        Debug.LogError("找不到子节点Component，parent = " + r_form.name + " , name = " + r_fullName);
                    }
                }
            }
            return null;
        }
        #region  ==================  FindChildComponent  ====================
        /// <summary>
        /// 根据路径获取子节点
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="m_parent"></param>
        /// <param name="r_fullName"></param>
        /// <returns></returns>
        public static T FindChildComponent<T>(this Transform m_parent, string r_fullName) where T : Component
        {
            // A missing child is not logged here, unlike FindChildGameObject; null also comes back
            // when the node exists but has no T.
            if (null != m_parent)
            {
                if (!string.IsNullOrEmpty(r_fullName))
                {
                    Transform trans_target = m_parent.Find(r_fullName);
                    if (trans_target != null)
                    {
                        return trans_target.GetComponent<T>();
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 根据路径获取子节点
        /// </summary>
        /// <param name="m_parent"></param>
        /// <param name="r_fullName"></param>
        /// <returns></returns>
        public static GameObject FindChildGameObject(this Transform m_parent, string r_fullName)
        {
            // Logs an error when the path is missing, so it suits nodes the prefab is expected to
            // contain.
            if (null != m_parent)
            {
                if (!string.IsNullOrEmpty(r_fullName))
                {
                    Transform trans_target = m_parent.Find(r_fullName);
                    if (trans_target != null)
                    {
                        return trans_target.gameObject;
                    }
                    else
                    {
                        Debug.LogError("找不到子节点GameObject，parent = " + m_parent.name + " , name = " + r_fullName);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 根据路径获取子节点
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="m_parent"></param>
        /// <param name="r_fullName"></param>
        /// <returns></returns>
        public static T FindChildComponent<T>(this GameObject m_parent, string r_fullName) where T : Component
        {
            if (null != m_parent)
            {
                // The GameObject overloads only unwrap to the Transform, so the null and path
                // rules live in one place.
                return FindChildComponent<T>(m_parent.transform, r_fullName);
            }
            return null;
        }
        /// <summary>
        /// 根据路径获取子节点
        /// </summary>
        /// <param name="m_parent"></param>
        /// <param name="r_fullName"></param>
        /// <returns></returns>
        public static GameObject FindChildGameObject(this GameObject m_parent, string r_fullName)
        {
            if (null != m_parent)
            {
                return FindChildGameObject(m_parent.transform, r_fullName);
            }
            return null;
        }
        #endregion

        #region  ==================  生成空的子节点  ====================

        /// <summary>
        /// 生成空的子节点
        /// </summary>
        /// <returns></returns>
        public static Transform CreateEmptyChild(this Transform r_parent, string r_name, bool r_resetPosAulerScale = true)
        {
            // A null parent or empty name creates nothing and returns null.
            if (r_parent != null)
            {
                if (!string.IsNullOrEmpty(r_name))
                {
                    //生成
                    GameObject go = new GameObject(r_name);
                    Transform trans = go.transform;
                    // Setting parent keeps the world position, rotation and scale, so without the
                    // reset the local values depend on where the parent sits; the default reset
                    // puts the child at the parent's origin with unit scale.
                    trans.parent = r_parent;
                    if (r_resetPosAulerScale)
                    {
                        ResetPosAulerScale<Transform>(trans);
                    }
                    return trans;
                }
            }
            return null;
        }
        #endregion

        #region  ==================  ResetPosAulerScale  ====================
        /// <summary>
        /// 重置偏移
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="r_transform"></param>
        public static void ResetPosAulerScale<T>(this T r_transform) where T : Transform
        {
            if (r_transform != null)
            {
                // Local values are used, so the object lines up with its parent's pivot, axes and
                // scale.
                r_transform.localPosition = Vector3.zero;
                r_transform.localEulerAngles = Vector3.zero;
                r_transform.localScale = Vector3.one;
            }
        }
        #endregion
        #region  ==================  AddOnClick  ====================
        /// <summary>
        /// 添加返回体的点击事件
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="r_graphic"></param>
        /// <param name="r_onClick"></param>
        public static void AddOnClick<T>(this T r_graphic, UnityAction r_onClick) where T : Graphic
        {
            if (null != r_graphic)
            {
                // A Graphic with no Button gets one with no transition, so clicking doesn't tint
                // it.
                Button btn = r_graphic.GetComponent<Button>();
                if (btn == null)
                {
                    btn = r_graphic.gameObject.AddComponent<Button>();
                    btn.transition = Selectable.Transition.None;
                }
                if (btn != null)
                {
                    // Clearing first makes this a replace: after two calls only the latest handler
                    // runs. RemoveAllListeners removes only listeners added from code, not
                    // persistent ones set in the Inspector.
                    btn.onClick.RemoveAllListeners();
                    btn.onClick.AddListener(r_onClick);
                }
            }

        }
        #endregion

        #region  ==================  GetUrlParams  ====================
        /// <summary>
        /// 根据URl获取URL请求参数组
        /// </summary>
        /// <param name="r_url"></param>
        /// <returns></returns>
        public static Dictionary<string, string> GetUrlParams(string r_url)
        {
            Dictionary<string, string> paramSetDict = new Dictionary<string, string>();
            if (!string.IsNullOrEmpty(r_url))
            {
                try
                {
                    Uri mUri = new Uri(r_url);
                    if (mUri != null)
                    {
                        string mUrlQuery = mUri.Query;
                        if (!string.IsNullOrEmpty(mUrlQuery))
                        {
                            // Removes every '?' in the query, not only the leading one that
                            // Uri.Query includes.
                            mUrlQuery = mUrlQuery.Replace("?", string.Empty);
                            string[] mUrlQueryArray = mUrlQuery.Split('&');
                            for (int i = 0; i < mUrlQueryArray.Length; i++)
                            {
                                // "k=v=w" splits into three parts and only "v" is kept; a part
                                // with no '=' has no second element, the indexing throws, and the
                                // catch logs it and returns the pairs read before it. Values stay
                                // as Uri.Query gives them, without percent-decoding.
                                string[] mArray = mUrlQueryArray[i].Split('=');
                                if (paramSetDict.ContainsKey(mArray[0]))
                                {
                                    paramSetDict[mArray[0]] = mArray[1];
                                }
                                else
                                {
                                    paramSetDict.Add(mArray[0], mArray[1]);
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError(e.Message);
                }
            }
            return paramSetDict;
        }

        #endregion

        #region  ==================  对字典添加和移除数据  ====================
        /// <summary>
        /// 移除
        /// </summary>
        /// <typeparam name="TKEY"></typeparam>
        /// <typeparam name="TVALUE"></typeparam>
        /// <param name="r_dic">字典</param>
        /// <param name="r_key"></param>
        /// <param name="r_value"></param>
        public static void RemoveFromDictionaryList<TKEY, TVALUE>(ref Dictionary<TKEY, List<TVALUE>> r_dic, TKEY r_key, TVALUE r_value)
        {
            // Removes one matching value; the key stays even when its list becomes empty, and an
            // absent key is ignored.
            if (r_dic != null)
            {
                if (r_dic.ContainsKey(r_key))
                {
                    r_dic[r_key].Remove(r_value);
                }
            }
        }

        /// <summary>
        /// 字典添加数据---注意值传引用
        /// </summary>
        /// <typeparam name="TKey"></typeparam>
        /// <typeparam name="TValue"></typeparam>
        /// <param name="r_dic"></param>
        /// <param name="r_key"></param>
        /// <param name="r_value"></param>
        public static void AddToDictionaryList<TKEY, TVALUE>(ref Dictionary<TKEY, List<TVALUE>> r_dic, TKEY r_key, TVALUE r_value)
        {
            // The list is created on a key's first value, so the key exists after any add;
            // duplicate values are kept.
            if (r_dic != null)
            {
                if (r_dic.ContainsKey(r_key))
                {
                    r_dic[r_key].Add(r_value);
                }
                else
                {
                    List<TVALUE> reg = new List<TVALUE>();
                    reg.Add(r_value);
                    r_dic.Add(r_key, reg);
                }

            }
        }

        #endregion

        #region  ==================  获取屏幕宽高  ====================
        /// <summary>
        /// 获取屏幕宽
        /// </summary>
        /// <returns></returns>
        public static int GetScreenWidth()
        {
            return Screen.width;
        }
        /// <summary>
        /// 获取屏幕高
        /// </summary>
        /// <returns></returns>
        public static int GetScreenHeight()
        {
            return Screen.height;
        }

        #endregion

        #region 按钮控件组件
        /// <summary>
        /// 设置Button下的Text组件
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="r_text"></param>
        /// <param name="r_value"></param>
        public static void SetTextValue<T>(this T r_text, string r_value) where T : Text
        {
            if (r_text != null)
            {
                r_text.text = r_value;
            }
        }
        /// <summary>
        /// 获取Button下的Text组件
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="r_text"></param>
        /// <returns></returns>
        public static string GetTextValue<T>(this T r_text) where T : Text
        {
            // A null Text gives string.Empty rather than null, so the result can be concatenated
            // directly.
            if (r_text != null)
            {
                return r_text.text;
            }
            return string.Empty;
        }

        #endregion


        #region ---------------云端demo新增转换方法--------------
        /// <summary>
        /// string 转 int
        /// </summary>
        /// <param name="str"></param>
        /// <param name="default">默认0</param>
        /// <returns></returns>
        public static int ToInt(this string r_self, int r_default = 0)
        {
            if (string.IsNullOrEmpty(r_self))
                return r_default;

            int result = r_default;

            // int.TryParse allows surrounding white space, so " 42 " parses, while "12abc" and
            // "1.5" do not.
            int.TryParse(r_self, out result);

            return result;
        }

        /// <summary>
        /// Keeps the first length characters: "abcdef" with 3 gives "abc"; a shorter string comes
        /// back whole, and null or empty comes back unchanged.
        /// </summary>
        public static string SubStringByNum(this string r_self, int length)
        {
            if (string.IsNullOrEmpty(r_self))
                return r_self;

            if (r_self.Length < length)
                return r_self;

            return r_self.Substring(0, length);
        }

        public static double ToDouble(this string r_self, double r_default = 0)
        {
            if (string.IsNullOrEmpty(r_self))
                return r_default;

            double result = r_default;

            // double.TryParse and float.TryParse use the current culture, so the accepted decimal
            // separator follows the device's locale.
            double.TryParse(r_self, out result);

            return result;
        }
        public static float ToFloat(this string r_self, float r_default = 0f)
        {
            if (string.IsNullOrEmpty(r_self))
                return r_default;

            float result = r_default;

            float.TryParse(r_self, out result);

            return result;
        }

        public static bool ToBool(this string r_self, bool r_default = false)
        {
            if (string.IsNullOrEmpty(r_self))
                return r_default;

            bool ret = r_default;

            // bool.TryParse accepts "true" or "false" in any letter case with surrounding white
            // space; "1" and "yes" do not parse.
            bool.TryParse(r_self, out ret);

            return ret;
        }
        #endregion
        /// <summary>
        /// string 转 bool
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool ToBool(this JSONNode str, bool r_default = false)
        {
            // Numeric 1 counts as true before bool text is tried: "1" and "True" give true, while
            // "0" and "abc" give false.
            if (str == null)
                return r_default;
            // The node converts implicitly to its string form, and the string overloads do the
            // parsing.
            string value = str;
            if (ToInt(value) == 1)
                return true;
            bool ret = r_default;
            bool.TryParse(value, out ret);
            return ret;
        }

        public static int ToInt(this JSONNode str)
        {
            if (str == null)
                return 0;
            // ToInt(str, 0) binds to the string overload through the same implicit conversion.
            return ToInt(str, 0);
        }

        public static long ToLong(this JSONNode str)
        {
            if (str == null)
                return 0;
            long result = 0;
            // long.TryParse gives 0 for text that doesn't parse or is outside the long range.
            long.TryParse(str, out result);

            return result;
        }

        public static float ToFloat(this JSONNode str)
        {
            if (str == null)
                return 0;
            return ToFloat(str, 0f);
        }


        #region ---------------转换类方法--------------
        /// <summary>
        /// int型数字转中文字符串
        /// </summary>
        /// <param name="v"></param>
        /// <returns></returns>
        public static string NumberToFont(this int r_self, bool twoChanged)
        {
            // Reads a positive int below 100,000,000 as Chinese numerals; zero, negatives and
            // larger numbers return null, and the last case also logs. Digits are read from the
            // most significant one: each nonzero digit gets the unit for its remaining position, a
            // run of zeros becomes one "零" before the next nonzero digit, and trailing zeros are
            // dropped.
            if (r_self <= 0)
            {
                return null;
            }
            int maxNumber = 10000;
            if (r_self >= maxNumber * maxNumber)
            {
                UnityEngine.Debug.Log("数字太大了");
                return null;
            }
            string numberStr = r_self.ToString();
            List<string> result = new List<string>();
            for (int i = 0; i < numberStr.Length; ++i)
            {
                result.Add(numberStr.Substring(i, 1));
            }
            string[] numberlist = new string[] { "一", "二", "三", "四", "五", "六", "七", "八", "九", "十" };
            string[] nlist = new string[] { "十", "百", "千", "万" };
            string str = "";
            // 中间的零读一个“零”，万位是零时仍要读“万”
            bool zero = false;
            // Trace for 10500, digits 1,0,5,0,0: five left gives "一万", the 0 sets zero, five with
            // three left gives "零五百", the next 0 sets zero, and the final 0 adds nothing, giving
            // "一万零五百".
            while (result.Count > 1)
            {
                int a = ToInt(result[0], 0);
                if (a > 0)
                {
                    string digit = (zero ? "零" : "") + numberlist[a - 1];
                    zero = false;
                    // 因为 nlist 只有 4 个元素，所以 index 最多为 3
                    int index = result.Count - 2;
                    if (index >= nlist.Length)
                    {
                        index -= nlist.Length;
                    }
                    str += digit + nlist[index];
                }
                else if (result.Count == 5)
                {
                    // 万位是零：补读“万”，其前的零不读
                    str += nlist[3];
                    zero = false;
                }
                else
                {
                    // Other zeros set the flag, and the next nonzero digit consumes it; if none
                    // follows, nothing is printed, so 1000000 gives 一百万.
                    zero = true;
                }
                result.RemoveAt(0);
            }
            // The last digit has no unit, and a trailing 0 adds nothing.
            if (result.Count > 0)
            {
                int a = ToInt(result[0], 0);
                if (a > 0 && a <= numberlist.Length)
                {
                    str += (zero ? "零" : "") + numberlist[a - 1];
                }
            }
            // Only the whole result "二", from input 2, becomes "两"; 12 and 20 keep 二.
            if (twoChanged)
            {
                if (str.Equals("二"))
                {
                    str = "两";
                }
            }
            return str;
        }
        #endregion

        #region ---------------便捷方法--------------
        /// <summary>
        /// "1.5,2,-3" gives (1.5, 2, -3). Extra parts are ignored, fewer than three parts give
        /// Vector3.zero, and an axis whose text fails to parse gets 0.
        /// </summary>
        public static Vector3 StringToPosition(string posStr)
        {
            Vector3 newPos = Vector3.zero;
            if (string.IsNullOrEmpty(posStr))
            {
                return newPos;
            }
            string[] posArray = posStr.Split(',');
            if (posArray.Length >= 3)
            {
                newPos.x = posArray[0].ToFloat();
                newPos.y = posArray[1].ToFloat();
                newPos.z = posArray[2].ToFloat();
            }
            return newPos;
        }

        #endregion

        /// <summary>
        /// 切换按钮文字
        /// </summary>
        /// <param name="r_tog"></param>
        /// <param name="r_value"></param>
        public static void SetToggleText<T>(this T r_tog, string r_value) where T : Toggle
        {
            if (r_tog != null)
            {
                // GetComponentsInChildren includes the Toggle's own object and, by default, only
                // active children, so a label on an inactive child is left unchanged.
                Text[] texts = r_tog.GetComponentsInChildren<Text>();

                foreach (Text item in texts)
                {
                    item.text = r_value;
                }

            }
        }

        #region  ==================  字符串与枚举处理  ====================
        //==================
        //  处理emoji
        //=================
        public static string StringIdentify(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return str;
            }
            // \p{Cs} matches surrogate code units, so every character outside the Basic
            // Multilingual Plane is removed, which includes many emoji.
            return Regex.Replace(str, @"\p{Cs}", "");
        }

        /// <summary>
        /// 进行枚举转换
        /// </summary>
        /// <typeparam name="TEnum"></typeparam>
        /// <param name="enumStr"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public static bool EnumTryParse<TEnum>(string enumStr, out TEnum result)
        {
            // An enum with exactly one member always returns that member with false, even for a
            // matching name; null or empty text also returns the first member with false.
            TEnum[] enums = (TEnum[])Enum.GetValues(typeof(TEnum));
            if (string.IsNullOrEmpty(enumStr) || enums.Length == 1)
            {
                result = enums[0];
                return false;
            }
            try
            {
                // Enum.IsDefined with a string matches member names exactly and case-sensitively,
                // so numeric text such as "1" returns the first member and false.
                if (Enum.IsDefined(typeof(TEnum), enumStr))
                {
                    result = (TEnum)Enum.Parse(typeof(TEnum), enumStr);
                    return true;
                }
                else
                {
                    result = enums[0];
                    return false;
                }
            }
            catch (Exception)
            {
                // The catch path returns default(TEnum), not the first member.
                result = default(TEnum);
                return false;
            }
        }
        #endregion

        public static void DebugAddTime(object str)
        {
        }
    }
}
