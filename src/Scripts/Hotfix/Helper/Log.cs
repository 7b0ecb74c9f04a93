/*
 * Writes messages to the Unity console with a local-time prefix to the millisecond and two spaces
 * before the text; Error uses the error log.
 */
using UnityEngine;

namespace Hotfix
{
    public static class Log
    {
        public static void Info(string r_str)
        {
            Debug.Log(System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + "  " + r_str);
        }
        public static void Error(string r_str)
        {
            UnityEngine.Debug.LogError(System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + "  " + r_str);
        }
    }
}
