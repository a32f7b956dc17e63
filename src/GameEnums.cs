/// <summary>
/// Game flow states (GameManager).
/// </summary>
public enum GameState
{
    Ready,
    Gameing,
    End,
}

/// <summary>
/// Player items; the name keys the saved amount ("Item_" + name).
/// </summary>
public enum ItemType
{
    Gold,
    Diamond,
    Exp,
    GameTotal,
}

/// <summary>
/// Ad positions; the name is the position sent to the native side.
/// </summary>
public enum ADTrigger
{
    AddGold,
    FreeLevelUp1,
    FreeLevelUp2,
    FreeLevelUp3,
    GameResult,
    GetSkin,
    InsertVideo,
    OffLineReward,
    PlayerLevelUp,
}

/// <summary>
/// Ball run states: Run (idle), Action (forward), Back and SuperBack (return).
/// </summary>
public enum ActorState
{
    Run,
    Action,
    Back,
    SuperBack,
}

public enum DebugType
{
    Normal,
    Error,
    Warning,
    Exception,
}

public enum PopupBoxType
{
    Yes,
    YesOrNo,
}

/// <summary>
/// Sound effects; each plays Resources Sound/name.
/// </summary>
public enum SoundName
{
    ButtonClick,
    StartGame,
    LevelUp,
    ObsBoom,
    GoldenObsBoom,
    ResultGetGold,
    ShowTime,
}
