/*
 * Static front end that turns ADTrigger values into ad position names through their enum names,
 * and forwards ads, availability checks and analytics events to LorbetraSdkUtil. ShowVideo logs a
 * _Click event and requests the ad. On success it logs _Complete and runs the caller's callback;
 * otherwise it logs _Fail.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class SDKManager
{
    public static void ShowInsertVideo()
    {
        // An interstitial needs the remote switch on and a GameTotal count of at least
        // InsertOpenNum; with InsertOpenNum 3, none shows until the count reaches 3.
        if(GameConfig.IsInsertVideoOpen && PlayerInfo.getInstance.GetItemType(ItemType.GameTotal, 0d) >= GameConfig.InsertOpenNum)
        {
            ShowVideo(ADTrigger.InsertVideo);
        }
    }

	public static void ShowVideo(ADTrigger aDTrigger,Action VideoCallBack=null)
    {
        LogEvent(GetTriggerName(aDTrigger) + "_Click");
        LorbetraSdkUtil.GetInstance().CreateAd(GetTriggerName(aDTrigger), result =>{
            if (result)
            {
                LogEvent(GetTriggerName(aDTrigger) + "_Complete");
                if (VideoCallBack != null)
                {
                    VideoCallBack();
                }
            }
            else
            {
                LogEvent(GetTriggerName(aDTrigger) + "_Fail");
            }
        });
    }

    static string GetTriggerName(ADTrigger aDTrigger)
    {
        return aDTrigger.ToString();
    }

    public static bool IsEnabledAd(ADTrigger aDTrigger)
    {
       return LorbetraSdkUtil.GetInstance().IsEnabledAd(GetTriggerName(aDTrigger));
    }

    public static void LogEvent(string pointName, string value = "")
    {
        LorbetraSdkUtil.GetInstance().LogEvent(pointName, value);
    }

    public static void LogEvent(string pointName, params LogEventParams[] value)
    {
        // One shared dictionary is cleared and refilled on each call, and a repeated key keeps its
        // last value.
        dicValue.Clear();
        for (int i = 0; i < value.Length; i++)
        {
            dicValue[value[i].Key] = value[i].Value;
        }
         LorbetraSdkUtil.GetInstance().LogEvent(pointName, dicValue);
    }
    static Dictionary<string, string> dicValue = new Dictionary<string, string>();
}

/// <summary>
/// Key and value pair for the params overload of LogEvent; the setters are private, so only the
/// constructor assigns them.
/// </summary>
public class LogEventParams
{
    public LogEventParams(string key, string value = "")
    {
        Key = key;
        Value = value;
    }

    string key;
    public string Key
    {
        get
        {
            return key;
        }
        private set
        {
            key = value;
        }
    }
    string value;
    public string Value
    {
        get
        {
            return value;
        }
        private set
        {
            this.value = value;
        }
    }
}
