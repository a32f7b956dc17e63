/*
 * Static extension helpers shared by the game: culture-independent number parsing, short display
 * of large amounts with suffixes, a clock that prefers a downloaded network time over the device
 * clock, button wiring with a click sound, tween lookup by trigger group, cached render textures,
 * world-to-UI mapping and hex colour parsing. GoldToString depends on the UnitConversion recursion
 * and on the suffix table, which is indexed by the number of times the value was divided by 1000.
 * GetServerTime starts a download. When that download succeeds, it fills ServerTime and
 * DownloadGameTime and sets the flag that moves GetTime off the device clock.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class GameTool
{
    static LanguageDataModule languageDataModule = null;

    /// <summary>
    /// 换算单位字典 （1:K  2:M  3:B  4:T 。。。5:aa  6:ab  7:ac ）
    /// </summary>
    static Dictionary<int, string> dicUnitAbbreviate = new Dictionary<int, string>()
        {   {1,"K"},
            {2,"M"},
            {3,"B"},
            {4,"T" },
            {5,"aa" },
            {6,"ab" },
            {7,"ac" },
            {8,"ad" },
            {9,"ae" },
            {10,"af" },
            {11,"ag" },
            {12,"ah" },
            {13,"ai" },
            {14,"aj" },
            {15,"ak" },
            {16,"al" },
            {17,"am" },
            {18,"an" },
            {19,"ao" },
            {20,"ap" },
            {21,"aq" },
            {22,"ar" },
            {23,"as" },
            {24,"at" },
            {25,"au" },
            {26,"av" },
            {27,"aw" },
            {28,"ax" },
            {29,"ay" },
            {30,"az" },
            {31,"ba" },
            {32,"bb" },
            {33,"bc" },
            {34,"bd" },
            {35,"be" },
            {36,"bf" },
            {37,"bg" },
            {38,"bh" },
            {39,"bi" },
            {40,"bj" },
            {41,"bk" },
            {42,"bl" },
            {43,"bm" },
            {44,"bn" },
            {45,"bo" },
            {46,"bp" },
            {47,"bq" },
            {48,"br" },
            {49,"bs" },
            {50,"bt" },
            {51,"bu" },
            {52,"bv" },
            {53,"bw" },
            {54,"bx" },
            {55,"by" },
            {56,"bz" },
            {57,"ca" },
            {58,"cb" },
            {59,"cc" },
            {60,"cd" }
        };


    /// <summary>
    /// Returns 0 when the string is null or not a number. Tables write a dot decimal whatever the
    /// device's culture.
    /// </summary>
    public static double ToDouble(this string str)
    {
        double data = 0;
        // Float plus AllowThousands accepts an exponent and comma group separators, so "1,234.5"
        // gives 1234.5 and "1e3" gives 1000; on failure TryParse writes 0 into data.
        double.TryParse(str, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out data);
        return data;
    }


    public static string ToLanguage(this int languageID)
    {
        return string.Empty;
    }

    public static T FindObj<T>(this Transform transform, string n)
    {
        // n may be a slash-separated path below transform; Find returns null when nothing matches,
        // so a wrong name throws here instead of yielding a default.
        return transform.Find(n).GetComponent<T>();
    }
    /// <summary>
    /// 把无面值的转换成String
    /// </summary>
    /// <param name="gold"></param>
    /// <returns></returns>
    public static string GoldToString(this double gold)
    {
        string GoldStr = string.Empty;
        int unitIndex = 0;
        // UnitConversion divides by 1000 until the value is under 1000 and counts the divisions in
        // unitIndex, which picks the suffix: 1234567 becomes 1.234567 with unitIndex 2, shown as
        // "1.23M".
        double doubleValue = UnitConversion(gold, ref unitIndex);

        // Values under 1000, negative ones included, are never divided and are printed rounded to
        // a whole number.
        if (unitIndex > 0)
        {
            double FloorValue = System.Math.Floor(doubleValue);
            // After at least one division the value lies in [1, 1000), so the whole part has one
            // to three digits, and fewer decimals are kept as it grows: 12345 gives "12.3K",
            // 123456 gives "123K".
            if (FloorValue.ToString().Length >= 3)
            {
                // The table stops at index 60, so a value of 1000^61 or more finds no suffix and
                // the lookup throws KeyNotFoundException.
                GoldStr = string.Format("{0}{1}", FloorValue.ToString(), dicUnitAbbreviate[unitIndex]);
            }
            else
            {
                switch (FloorValue.ToString().Length)
                {
                    case 1:
                        GoldStr = string.Format("{0}{1}", doubleValue.ToString("0.00"), dicUnitAbbreviate[unitIndex]);
                        break;
                    case 2:
                        GoldStr = string.Format("{0}{1}", doubleValue.ToString("0.0"), dicUnitAbbreviate[unitIndex]);
                        break;
                }
            }
        }
        else
        {
            GoldStr = doubleValue.ToString("0");
        }

        return GoldStr;
    }


    /// <summary>
    /// 获得单位换算后的值
    /// </summary>
    /// <param name="value"></param>
    /// <param name="count"></param>
    /// <returns></returns>
    static double UnitConversion(double value, ref int count)
    {
        // Recursion depth equals the number of thousands groups: 5e9 recurses three times and
        // returns 5 with count raised by 3. Because count is added to, callers must start it at 0.
        if (value >= 1000)
        {
            count++;
            value /= 1000;
            value = UnitConversion(value, ref count);
        }
        return value;
    }


    #region 游戏时间
    /// <summary>
    /// Network time from the last successful download, held as local wall-clock time; read only
    /// while IsServerTimeDownload is true.
    /// </summary>
    private static System.DateTime ServerTime;
    /// <summary>
    /// GameApp.GameTime at the moment ServerTime was stored, so GetTime can advance ServerTime by
    /// the game time elapsed since.
    /// </summary>
    private static double DownloadGameTime = 0;

    private static bool IsServerTimeDownload = false;


    /// <summary>
    /// 获取当前时间秒数
    /// </summary>1970
    /// <returns></returns>
    public static long GetTime()
    {
        // Both branches measure a local wall-clock time against the epoch's ticks, so they agree
        // with each other and include the device's UTC offset. Integer division drops the
        // sub-second part.
        long localtime = 0;

        if (IsServerTimeDownload)
        {
            // Adds the GameApp.GameTime elapsed since the download to the downloaded time.
            localtime = (ServerTime.AddSeconds(GameApp.GameTime - DownloadGameTime).Ticks - System.DateTime.UnixEpoch.Ticks) / System.TimeSpan.TicksPerSecond;
        }
        else
        {
            localtime = (System.DateTime.Now.Ticks - System.DateTime.UnixEpoch.Ticks) / System.TimeSpan.TicksPerSecond;
        }

        return localtime;
    }




    /// <summary>
    /// Returns at once; the download runs as a coroutine through TaskManager.
    /// </summary>
    public static void GetServerTime()
    {
        TaskManager.CreateTask(YieldServerTime()).Start();
    }


    //获得服务器时间
    static IEnumerator YieldServerTime()
    {
        string url = "https://www.hko.gov.hk/cgi-bin/gts/time5a.pr?a=1";
        using (WWW www = new WWW(url))
        {
            yield return www;
            // On failure the flag is cleared so GetTime reads the device clock, and the version
            // time is still set, from DateTime.Now.
            if (www.error != null)
            {
                IsServerTimeDownload = false;
                GameApp.SetVersionTime(System.DateTime.Now);
                yield break;
            }

            // The first two characters of the reply are dropped and the rest is read as
            // milliseconds since the Unix epoch.
            string timestr = www.text.Substring(2); //返回服务器时间
            // Local time, as the device clock that GetTime falls back to.
            ServerTime = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1)).AddMilliseconds(System.Convert.ToDouble(timestr));
            // Set only once the answer has been read, so an unreadable one leaves the device clock.
            IsServerTimeDownload = true;

            // Taken after ServerTime is stored, so GetTime's elapsed game time counts from when
            // the reply was read.
            DownloadGameTime = GameApp.GameTime;
            GameApp.SetVersionTime(ServerTime);
        }
    }
    #endregion

    /// <summary>
    /// 修改按钮事件
    /// </summary>
    /// <param name="btn"></param>
    /// <param name="events"></param>
    public static Button SetBtnFunc(this Button btn, System.Action events)
    {
        // Clearing first makes a repeat call replace the handler instead of stacking a second one;
        // listeners assigned in the Inspector are not removed by RemoveAllListeners.
        btn.onClick.RemoveAllListeners();
        // The click sound plays before events runs.
        btn.onClick.AddListener(() =>
        {
            SoundManager.getInstance.PlaySound(SoundName.ButtonClick, false);
            events();
        });
        return btn;
    }

    /// <summary>
    /// 得到一组动画
    /// </summary>
    /// <param name="tran"></param>
    /// <param name="groupId"></param>
    /// <returns></returns>
    public static List<Tween.TweenBase> GetTweenByGroup(this Transform tran, int groupId)
    {
        List<Tween.TweenBase> tweenList = new List<Tween.TweenBase>();
        // GetComponentsInChildren includes tran's own components but skips inactive descendants;
        // the list is empty, never null, when nothing matches.
        Tween.TweenBase[] tweens = tran.GetComponentsInChildren<Tween.TweenBase>();

        for (int i = 0; i < tweens.Length; i++)
        {
            if (tweens[i].TriggerGroup == groupId)
            {
                tweenList.Add(tweens[i]);
            }
        }

        return tweenList;
    }


    public static List<T> GetTweenByGroup<T>(this T[] t, int groupId) where T : Tween.TweenBase
    {
        List<T> tList = new List<T>();
        for (int i = 0; i < t.Length; i++)
        {
            if (t[i].TriggerGroup == groupId)
            {
                tList.Add(t[i]);
            }
        }

        return tList;
    }

    /// <summary>
    /// 得到一组动画
    /// </summary>
    /// <param name="tran"></param>
    /// <param name="groupId"></param>
    /// <returns></returns>
    public static T GetTweenByGroup<T>(this Transform tran, int groupId) where T : Tween.TweenBase
    {
        // Only tran's own components are searched, not its children; the first match in component
        // order wins, and null comes back when none match.
        T[] tweens = tran.GetComponents<T>();
        for (int i = 0; i < tweens.Length; i++)
        {
            if (tweens[i].TriggerGroup == groupId)
            {
                return tweens[i];
            }
        }
        return null;
    }

    /// <summary>
    /// One render texture per id, filled on first request and never cleared, so repeat calls reuse
    /// the first camera's texture.
    /// </summary>
    private static Dictionary<int, RenderTexture> dicBallRender = new Dictionary<int, RenderTexture>();

    public static RenderTexture GetBallRender(int id)
    {
        if (dicBallRender.ContainsKey(id)) return dicBallRender[id];

        // Cameras are spaced 1000 units apart along y by id (id 3 sits at y = 3000) under the UI
        // root; the texture returned is whatever the prefab's camera targets.
        Camera ballRender = PoolManager.Spawn<Camera>("BallRender" + id, "Prefab/Game/BallRender/", Vector3.up * id * 1000, UIManager.getInstance.UIRoot);
        dicBallRender[id] = ballRender.targetTexture;
        return ballRender.targetTexture;
    }

    /// <summary>
    /// 对象世界坐标转UI坐标转换
    /// </summary>
    /// <param name="worldPos"></param>
    /// <param name="uiParent"></param>
    /// <returns></returns>
    public static Vector2 WorldToUI(this Vector3 worldPos, RectTransform uiParent)
    {
        // Goes through the main camera to screen space, then into uiParent's local space through
        // the UI camera; the result is relative to uiParent's pivot.
        Vector3 pos = Camera.main.WorldToScreenPoint(worldPos);
        Vector2 vec;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(uiParent, pos, UIManager.getInstance.UiCamera, out vec);
        return vec;
    }


    /// <summary>
    /// Expects at least eight hex digits in RRGGBBAA order with no leading '#': "FF800080" gives r
    /// 1, g about 0.502, b 0, a about 0.502. A shorter string throws from Substring.
    /// </summary>
    public static Color HexToColor(string hex)
    {
        byte br = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
        byte bg = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
        byte bb = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
        byte ba = byte.Parse(hex.Substring(6, 2), System.Globalization.NumberStyles.HexNumber);
        float r = br / 255f;
        float g = bg / 255f;
        float b = bb / 255f;
        float a = ba / 255f;
        return new Color(r, g, b, a);
    }

}
