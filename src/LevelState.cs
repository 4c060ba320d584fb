/// <summary>
/// Possible level results, from unfinished or surrendered to finished, silver or gold.
/// </summary>
public enum LevelState
{
    NotFinished,
    Surrended,
    Finished,
    Silver,
    Gold
}
