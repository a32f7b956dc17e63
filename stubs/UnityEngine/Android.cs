// Stand-in for Unity's Android Java bridge (AndroidJavaClass, AndroidJavaObject). Calls are dispatched
// by name to C# stand-ins; com.unity3d.player.UnityPlayer.currentActivity stands in for the game's
// Android activity, which fronts the ad and analytics SDK.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        readonly string className;

        /// <summary>
        /// Unity's constructor creates the Java object and passes it any arguments; this stub only
        /// keeps the class name.
        /// </summary>
        public AndroidJavaObject(string className)
        {
            this.className = className;
        }

        public void Call(string methodName, params object[] args)
        {
            Invoke(methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return (T)Invoke(methodName, args);
        }

        public T GetStatic<T>(string fieldName)
        {
            if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
            {
                return (T)(object)new AndroidActivity();
            }
            throw new Exception("AndroidJavaException: no static field " + className + "." + fieldName);
        }

        internal virtual object Invoke(string methodName, object[] args)
        {
            // Unity throws AndroidJavaException for a method that does not exist; this stub throws
            // a plain Exception instead.
            throw new Exception("AndroidJavaException: no method " + className + "." + methodName);
        }

        /// <summary>
        /// Unity's Dispose releases the Java reference; this stub's does nothing.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }

    // The game's activity: ads (always available; the result comes back next frame) and event logging to stdout.
    sealed class AndroidActivity : AndroidJavaObject
    {
        public AndroidActivity() : base("com.unity3d.player.UnityPlayerActivity")
        {
        }

        internal override object Invoke(string methodName, object[] args)
        {
            switch (methodName)
            {
                case "unityIsEnabledAd":
                    return true;
                case "unityShowAd":
                    string position = (string)args[0], objectName = (string)args[1], method = (string)args[2];
                    string result = Environment.GetEnvironmentVariable("UNITY_AD_RESULT");
                    string message = position + "|" + (string.IsNullOrEmpty(result) ? "0" : result);
                    PlayerLoop.Post(() =>
                    {
                        GameObject target = GameObject.Find(objectName);
                        if (target != null)
                        {
                            target.SendMessage(method, message);
                        }
                    });
                    return null;
                case "unityLogEvent":
                    object value = args.Length > 1 ? args[1] : null;
                    string text = value is AndroidJavaMap map ? string.Join(",", map.entries.Select(e => e.Key + "=" + e.Value)) : Convert.ToString(value);
                    Console.WriteLine(("event " + args[0] + " " + text).TrimEnd());
                    return null;
                case "unityLogEventMap":
                    return new AndroidJavaMap();
            }
            return base.Invoke(methodName, args);
        }
    }

    // java.util.HashMap stand-in (put only), keeping insertion order for printing.
    sealed class AndroidJavaMap : AndroidJavaObject
    {
        internal readonly List<KeyValuePair<string, string>> entries = new List<KeyValuePair<string, string>>();

        public AndroidJavaMap() : base("java.util.HashMap")
        {
        }

        internal override object Invoke(string methodName, object[] args)
        {
            if (methodName != "put")
            {
                return base.Invoke(methodName, args);
            }
            string key = Convert.ToString(args[0]), value = Convert.ToString(args[1]);
            int i = entries.FindIndex(e => e.Key == key);
            if (i >= 0)
            {
                entries[i] = new KeyValuePair<string, string>(key, value);
            }
            else
            {
                entries.Add(new KeyValuePair<string, string>(key, value));
            }
            // java.util.HashMap's put returns the value it replaced; this stub returns null even
            // when it overwrites a key.
            return null;
        }
    }
}
