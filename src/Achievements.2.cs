/// <summary>
/// Whether the achievement rewards good play or records a mishap.
/// </summary>
public enum AchievementType
{
    Positive,
    Negative
}

public enum AchievementSecret
{
    Public,
    Secret
}

public enum AchievementGameType
{
    InGame,
    EndLevel,
    Campaign
}

/// <summary>
/// A name is stored once per profile when it is achieved.
/// </summary>
public enum AchievementNames
{
    Saved10,
    Saved50,
    Saved100,
    Saved500,
    Killed10,
    Killed50,
    Killed100,
    Killed500,
    KilledByMirror,
    KilledByPike,
    KilledByWeapon,
    KilledByLight,
    AvoidedWeapon,
    AvoidedMirror,
    AvoidedPike,
    MedalFirstGold,
    MedalEntireBookGold,
    Medal30GoldLevels,
    MedalAllGold,
    SuccessInRow5,
    SuccessInRow10,
    FailInRowSameLevel5,
    FailInRowSameLevel10,
    FailDawnFirstTime,
    Synchro,
    GrailFirst,
    Grail15,
    GrailInAllLevels,
    RotationMaster,
    TornadoTwister,
    QueenAtHomeFirst,
    QueenDestroysWeapons10,
    VampireWellFall,
    QueenKilled,
    KilledByMine,
    KilledAssassin
}
