/// <summary>
/// Skill types; the values are PlayerSkill_Item.SkillType and the keys of Skin_Item.SkillBuff.
/// </summary>
public enum PlayerSkillType
{
    TriggerTotal = 1,
    Distance = 2,
    OffLine = 3,
}

/// <summary>
/// Obstacle types; the values are Obs_Item.ObsType and the keys of MapData_Item.ObsRandom.
/// </summary>
public enum ObsType
{
    Small = 1,
    Medium = 2,
    Large = 3,
}

/// <summary>
/// Buff types in BuffTemp's layout (third comma field).
/// </summary>
public enum BuffType
{
    Repel = 0,
    Vertigo = 1,
    BloodLoss = 2,
    BloodReturn = 3,
    HitFly = 4,
    SlowDown = 5,
    ContinueBloodLoss = 6,
    ContinueBloodReturn = 7,
}

/// <summary>
/// How a buff fires in BuffTemp's layout (fourth comma field): once, every interval, or every
/// step until its duration ends.
/// </summary>
public enum BuffExecuteType
{
    Once = 0,
    Loop = 1,
    Duration = 2,
}
