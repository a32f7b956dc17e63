/*
 * Fetches a remote JSON configuration and copies its values into the static GameConfig fields.
 * DownloadConfig only schedules the coroutine through TaskManager and returns, so the copy happens
 * later, once the request finishes. If the request or the parsing fails, GameConfig keeps whatever
 * values it held before. GameConfigData mirrors the JSON field names that JsonUtility matches.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

[System.Serializable]
public class GameConfigData
{
    public int CheckCheckSkillLevelUpGameNum;
    public int CheckFingerGuideTime;
    public bool IsInsertVideoOpen;
    public int InsertOpenNum;
    public int FreeLevelUpCd;
    /// <summary>
    /// Flat list read in groups of three: the first two values of a group form the key and the
    /// third is the value.
    /// </summary>
    public int[] InsertConfig;
}

public class DownloadGameConfig : SingleBase<DownloadGameConfig>
{
    static readonly string DownloadPath = "https://config.example/GameConfig/raw/master/CityDestructionKing";
    public DownloadGameConfig()
    {
    }
    public void DownloadConfig()
    {
        TaskManager.CreateTask(YieldDownload()).Start();
    }

    IEnumerator YieldDownload()
    {
        using (UnityWebRequest www = UnityWebRequest.Get(DownloadPath))
        {
            yield return www.SendWebRequest();

            // Network and HTTP failures are only logged; no retry follows.
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
            }
            else
            {
                try
                {
                    var data = JsonUtility.FromJson<GameConfigData>(www.downloadHandler.text);
                    if (data != null)
                    {
                        GameConfig.CheckCheckSkillLevelUpGameNum = data.CheckCheckSkillLevelUpGameNum;
                        GameConfig.CheckFingerGuideTime = data.CheckFingerGuideTime;
                        GameConfig.IsInsertVideoOpen = data.IsInsertVideoOpen;
                        GameConfig.InsertOpenNum = data.InsertOpenNum;
                        GameConfig.FreeLevelUpCd =data.FreeLevelUpCd;
                        // Integer division drops an incomplete trailing group, so 7 values give 2
                        // entries built from indices 0 to 5. A missing array throws here; the
                        // catch below logs it, but the scalar fields above have already been
                        // copied.
                        int entryCount = data.InsertConfig.Length / 3;
                        // Cleared before refilling, so the dictionary holds only the downloaded
                        // entries.
                        GameConfig.DicInsertVideoConfig.Clear();
                        for (int i = 0; i < entryCount; i++)
                        {
                            GameConfig.DicInsertVideoConfig.Add(new int[2] { data.InsertConfig[i * 3], data.InsertConfig[i * 3 + 1] },
                                data.InsertConfig[i * 3 + 2]);
                        }
                    }
                }
                catch (System.Exception e)
                {
                    DebugTools.Log(e, DebugType.Error);
                }
            }
        }
    }
}
