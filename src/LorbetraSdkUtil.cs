/*
 * Connects Unity to Java methods on the current Android activity that show ads, report whether an
 * ad is available and log analytics events. A single instance lives on a GameObject named by
 * CALLBACK_OBJ that survives scene loads. That name and the method name OnAdCallback are passed to
 * Java as the target of the ad reply. Each ad position keeps one pending callback, which
 * OnAdCallback finds by the position name at the start of the reply. Every native call is wrapped
 * in a try block that logs exceptions, such as those thrown when not running on Android.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LorbetraSdkUtil : MonoBehaviour
{
    /// <summary>
    /// GetInstance names the created object with this value, and the same value goes to Java as the
    /// reply target, so the two stay equal.
    /// </summary>
    public const string CALLBACK_OBJ = "LorbetraSdkUtil";
    private static LorbetraSdkUtil instance;

    private Dictionary<string,Action<bool>> callbackMap=new Dictionary<string, Action<bool>>();
    public static LorbetraSdkUtil GetInstance()
    {
        if(instance==null)
        {
            // Awake runs inside AddComponent and sets instance, so the return below is not null.
            new GameObject(LorbetraSdkUtil.CALLBACK_OBJ).AddComponent<LorbetraSdkUtil>();
        }
        return instance;
    }

    void Awake(){
        DontDestroyOnLoad(gameObject);
        instance=this;
    }

    void OnDestroy(){
        // Cleared so the next GetInstance builds a fresh object rather than returning a destroyed
        // one.
        instance=null;
    }

    /// <summary>
    /// The reply is the position name, then optionally '|' and a result code; a missing code counts
    /// as "0", which means success. For example, "pos|1" reports failure and "pos" reports success.
    /// </summary>
    public void OnAdCallback(string positionAdResult){
        string[] results=positionAdResult.Split('|');
        string adPositionName=results[0];
        string resultCode=results.Length>1?results[1]:"0";
        // The callback stays in the map after it runs, so a second reply for the same position
        // calls it again.
        if(callbackMap.ContainsKey(adPositionName))
        {
            if(callbackMap[adPositionName]!=null)
            {
               callbackMap[adPositionName](resultCode=="0");
            }
        }
    }

    //广告类型(adPositionName来自位置管理表)
    public void CreateAd(string adPositionName, Action<bool> callback=null)
    {
        // Replaces any earlier callback for this position, so only the latest request's callback
        // hears the result.
        callbackMap[adPositionName]=callback;
        try{
            using (AndroidJavaClass jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                AndroidJavaObject currentActivity = jo.GetStatic<AndroidJavaObject>("currentActivity");
                currentActivity.Call("unityShowAd", new System.Object[]{adPositionName, CALLBACK_OBJ, "OnAdCallback"});
            }
        }
        catch (Exception e)
        {
            Debug.LogError("Unity-ShowAD:" + e.ToString());
            // The ad never showed, so the caller hears that it failed.
            if (callback != null)
            {
                callback(false);
            }
        }
    }

    //广告类型(adPositionName来自位置管理表)
    public bool IsEnabledAd(string adPositionName)
    {
        bool result=false;
        try
        {
            using (AndroidJavaClass jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                AndroidJavaObject currentActivity = jo.GetStatic<AndroidJavaObject>("currentActivity");  
                // Stays false when the call throws, so off Android every position reports no ad.
                result = currentActivity.Call<bool>("unityIsEnabledAd",adPositionName);
            }
        }
        catch (Exception e)
        {
            Debug.LogError("Unity-IsEnabledAd:" + e.ToString());
        }    
        return result;
    }

    //打点key(需跟sdk平台同步)
    public void LogEvent(string key, string value=""){
        try
        {   
            using (AndroidJavaClass jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                AndroidJavaObject currentActivity = jo.GetStatic<AndroidJavaObject>("currentActivity");  
                currentActivity.Call("unityLogEvent", key, value);//调用android方法，传入两个参数
            }
        }
        catch (Exception e)
        {
            Debug.LogError("Unity-LogEvent:" + e.ToString());
        }
    }

    public void LogEvent(string key, Dictionary<string,string> dic)
    {
        try
        {   
            using (AndroidJavaClass jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                AndroidJavaObject currentActivity = jo.GetStatic<AndroidJavaObject>("currentActivity");  
                // The Java side supplies the map object; each pair is copied in with put before
                // the map goes to the same unityLogEvent method that the string overload calls.
                AndroidJavaObject hashMap = currentActivity.Call<AndroidJavaObject>("unityLogEventMap");
                foreach(KeyValuePair<string,string> pair in dic)
                {
                    hashMap.Call("put",pair.Key,pair.Value);   
                }
                currentActivity.Call("unityLogEvent", key, hashMap);
            }
        }
        catch (Exception e)
        {
            Debug.LogError("Unity-LogEvent:" + e.ToString());
        }
    }

}
