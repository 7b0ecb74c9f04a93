/*
 * Holds shared constants; HttpData takes HTTP_NUM and HTTP_TMOUT as its default retry count and
 * timeout.
 */
using UnityEngine;

namespace Hotfix
{
    public static class GameConfig
    {
        public static readonly int HTTP_NUM = 3;
        public static readonly int HTTP_TMOUT = 5;
        public static readonly int HTTP_TMWAIT = 1;
        public static readonly bool SHOW_HTTP_LOG = true;

        public static bool IPHONE_X = false;
        public static int IPHONE_fringeMask = 100;
    }
}
