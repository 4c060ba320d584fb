/// <summary>
/// Turns the gold and silver medal thresholds of a GameInteractionScript into display strings and
/// flags. A value of -1 means no threshold and is replaced by the minimum number of vampires to
/// save, by "inf." for rotations, or by the maximum level time.
/// </summary>
public class LevelInfo
{
	public string GoldSaved { get; private set; }
    public string SilverSaved { get; private set; }
    public string GoldRotation { get; private set; }
    public string SilverRotation { get; private set; }
    public string GoldTime { get; private set; }
    public string SilverTime { get; private set; }
    public bool GoldGrail { get; private set; }
    public bool SilverGrail { get; private set; }

	public LevelInfo(GameInteractionScript gameScript)
	{
        this.GoldSaved = gameScript.GoldSavedVampires == -1 ? gameScript.MinimumVampiresToSave.ToString() : gameScript.GoldSavedVampires.ToString();
        this.SilverSaved = gameScript.SilverSavedVampires == -1 ? gameScript.MinimumVampiresToSave.ToString() : gameScript.SilverSavedVampires.ToString();
        this.GoldRotation = gameScript.GoldRotations == -1 ? "inf." : gameScript.GoldRotations.ToString();
        this.SilverRotation = gameScript.SilverRotations == -1 ? "inf." : gameScript.SilverRotations.ToString();
        this.GoldTime = GetTimeString(gameScript.GoldLevelTime == -1 ? gameScript.MaxlevelTime : gameScript.GoldLevelTime);
        this.SilverTime = GetTimeString(gameScript.SilverLevelTime == -1 ? gameScript.MaxlevelTime : gameScript.SilverLevelTime);
        this.GoldGrail = gameScript.GoldGrail;
        this.SilverGrail = gameScript.SilverGrail;
	}

    private string GetTimeString(float time)
    {
        // Fractions are dropped before the split, so 125.7 s becomes "2:05"; seconds always get
        // two digits, while minutes are not padded.
        int intTime = (int)time;
        int minutes = intTime/60;
        int seconds = intTime % 60;
        return minutes + ":" + seconds.ToString("00");
    }
}
