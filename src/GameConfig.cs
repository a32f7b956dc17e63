using System.Collections.Generic;

/// <summary>
/// Game settings; DownloadGameConfig overwrites the remote ones, the defaults hold until then.
/// </summary>
public static class GameConfig
{
    public static int CheckCheckSkillLevelUpGameNum = 3;

    /// <summary>
    /// Seconds in Ready before the finger points at an upgradable skill.
    /// </summary>
    public static int CheckFingerGuideTime = 3;

    public static bool IsInsertVideoOpen = true;

    /// <summary>
    /// Games played before interstitials start.
    /// </summary>
    public static int InsertOpenNum = 3;

    /// <summary>
    /// Timer ticks (seconds) with gold enough before a gold upgrade turns into a free one.
    /// </summary>
    public static int FreeLevelUpCd = 20;

    /// <summary>
    /// Games between interstitials by total games (min, max]: up to 10 every 2nd game, then every 3rd.
    /// </summary>
    public static Dictionary<int[], int> DicInsertVideoConfig = new Dictionary<int[], int>()
    {
        { new int[] { 0, 10 }, 2 },
        { new int[] { 10, int.MaxValue }, 3 }
    };

    /// <summary>
    /// Trigger group of a view's close tween (UIBase.OnBtnCloseClick plays it backwards).
    /// </summary>
    public static int CloseTweenGroupIndex = 99;
}
