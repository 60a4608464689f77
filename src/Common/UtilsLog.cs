/*
 * Tagged log output to the engine's log: Info formats its arguments (the text is kept as it is when
 * there are none), Error logs as an error.
 */
using UnityEngine;

namespace Common
{
    public static class UtilsLog
    {
        public static void Info(string tag, string format, params object[] args)
        {
            Debug.Log("[" + tag + "] " + (args == null || args.Length == 0 ? format : string.Format(format, args)));
        }

        public static void Error(string tag, string msg)
        {
            Debug.LogError("[" + tag + "] " + msg);
        }
    }
}
