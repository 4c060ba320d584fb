using System.Collections.Generic;

/// <summary>
/// One book of the campaign: its levels in play order. Saved inside the profile's XML.
/// </summary>
public class LevelSet  {
	public List<Level> Levels = new List<Level>();
	/// <summary>
	/// In an ordered set only the first unfinished level of the campaign is open.
	/// </summary>
	public bool Ordered;

	public int CountOfFinishedLevels()
	{
		int result = 0;
		foreach (var level in Levels)
		{
			if (level.IsFinished())
				result++;
		}
		return result;
	}

	public bool IsAllLevelsFinished()
	{
		foreach (var level in Levels)
		{
			if (!level.IsFinished())
				return false;
		}
		return true;
	}
}
