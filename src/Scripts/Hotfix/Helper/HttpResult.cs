/*
 * Holds the outcome of an HTTP request: an error code, the URL, the JSON reply, and whether an
 * error window should be shown.
 */
using UnityEngine;
using SimpleJson;

namespace Hotfix
{
    public class HttpResult
    {
        public int errCode;
        //true = 展示错误窗口，false = 不展示错误窗口
        public bool autoErr = false;
        public string url = string.Empty;
        public JSONNode reply = string.Empty;
        public HttpResult()
        {
            url = string.Empty;
            errCode = 0;
            reply = string.Empty;
            autoErr = false;
        }
        /// <summary>
        /// A 404 result prints as "error = 404, reply = " followed by the reply text.
        /// </summary>
        public override string ToString()
        {
            return string.Format("error = {0}, reply = {1}", errCode, reply);
        }

    }
}
