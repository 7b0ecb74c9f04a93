/*
 * Describes one HTTP request and its result callback; each new instance takes its retry count and
 * timeout from GameConfig.
 */
using System;
using UnityEngine;

namespace Hotfix
{
    public class HttpData
    {
        public string m_url;
        public WWWForm m_from;
        public Action<HttpResult> r_back;
        public bool m_block;
        public bool m_autoErr;
        public int m_reload = GameConfig.HTTP_NUM;
        public int m_timeout = GameConfig.HTTP_TMOUT;
    }
}
