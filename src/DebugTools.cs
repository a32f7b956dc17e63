/*
 * Sends messages to Unity's console at a chosen severity, but only while the static IsOpenLog
 * switch is on; with it off, Log returns at once and nothing is written.
 */
using System;
using UnityEngine;

public static class DebugTools
{
    /// <summary>
    /// Off by default, so every Log call stays silent until some code sets this to true.
    /// </summary>
    public static bool IsOpenLog= false;
    public static void Log(object o, DebugType type= DebugType.Normal)
    {
        if (!IsOpenLog)
        {
            return;
        }
        else
        {
            switch (type)
            {
                case DebugType.Normal:
                    Debug.Log(o);
                    break;
                case DebugType.Error:
                    Debug.LogError(o);
                    break;
                case DebugType.Warning:
                    Debug.LogWarning(o);
                    break;
                // The Exception case wraps o's text in a new Exception, so o must not be null
                // here.
                case DebugType.Exception:
                    Debug.LogException(new Exception(o.ToString()));
                    break;
            }
        }
    }
}
