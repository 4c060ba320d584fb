/*
 * Holds a campaign's level sets and answers progress questions about them. Each query walks every
 * set, and usually every level, in list order, and nothing is cached, so results always reflect
 * the current level states. Finished counts and checks are delegated to each LevelSet, and Profile
 * adds these counts up across its campaigns.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine;

public class Campaign  {
	public List<LevelSet> LevelSets = new List<LevelSet>();

	public int CountOfSurrendedLevels()
	{
		int result = 0;
		foreach (var levelset in LevelSets)
		{
			foreach (var level in levelset.Levels)
			{
				// Only levels whose state is exactly Surrended are counted; other states are not
				// included.
				if (level.LevelState == LevelState.Surrended)
					result++;
			}
		}
		return result;
	}
	
	public int CountOfGrails()
	{
		int result = 0;
		foreach (var levelset in LevelSets)
		{
			foreach (var level in levelset.Levels)
			{
				// Counts every level that carries a grail, whether it has been picked or not.
				if (level.HasGrail)
					result++;
			}
		}
		return result;		
	}
	
	/// <summary>
	/// Returns desiredLevel's position in the campaign's flattened level order, counting across
	/// sets and matching by reference, or -1 if it is not found. With sets of 3 and 4 levels, the
	/// second level of the second set gives 4.
	/// </summary>
	public int GetLevelIndex(Level desiredLevel)
	{
		int result = -1;
		int i = 0;
		foreach (var levelset in LevelSets)
		{
			foreach (var level in levelset.Levels)
			{
				if (level == desiredLevel)
					return i;
				i ++;
			}
		}
		return result;		
	}
	
	/// <summary>
	/// Looks only at the last set, so an empty last set gives null even when earlier sets have
	/// levels.
	/// </summary>
	public Level GetLastLevel()
	{
		if (LevelSets == null || LevelSets.Count == 0)
			return null;
		if (LevelSets[LevelSets.Count - 1].Levels.Count == 0)
			return null;
		return LevelSets[LevelSets.Count - 1].Levels[LevelSets[LevelSets.Count - 1].Levels.Count - 1];
	}

	public int CountOfGoldMedals()
	{
		int result = 0;
		foreach (var levelset in LevelSets)
		{
			foreach (var level in levelset.Levels)
			{
				if (level.LevelState == LevelState.Gold)
				{
					result++;
				}
			}
		}
		return result;
	}
	
	public int CountOfLevels()
	{
		int result = 0;
		foreach (var levelset in LevelSets)
		{
			result  += levelset.Levels.Count;
		}
		return result;
	}

	public int CountOfFinishedLevels()
	{
		int result = 0;
		foreach (var levelset in LevelSets)
		{
			result += levelset.CountOfFinishedLevels();
		}
		return result;
	}
	
	/// <summary>
	/// Returns true as soon as one set has every level at Gold. An empty set has count 0 and
	/// goldCount 0, so it also counts as all gold.
	/// </summary>
	public bool IsSomeLevelSetGold()
	{
		foreach (var levelset in LevelSets)
		{
			int count = levelset.Levels.Count;
			int goldCount = 0;
			foreach(var level in levelset.Levels)
			{
				if (level.LevelState == LevelState.Gold)
					goldCount ++;
			}
			if (goldCount == count)
				return true;
		}
		return false;
	}

	public bool IsAllLevelsFinished()
	{
		foreach (var levelset in LevelSets)
		{
			if (!levelset.IsAllLevelsFinished())
				return false;
		}
		return true;
	}
	
	public bool IsAllGrailsPicked()
	{
		foreach (var levelset in LevelSets)
		{
			foreach (var level in levelset.Levels)
			{
				if (level.HasGrail && !level.GrailPicked) return false;
			}
		}
		return true;
	}

	/// <summary>
	/// The set is found by reference. Null comes back both when it is the first set (index 0) and
	/// when it is not in the list (index stays -1).
	/// </summary>
	public LevelSet GetPreviousLevelSet(LevelSet currentLevelSet)
	{
		int index = -1;
		for (int i = 0; i < LevelSets.Count; i++)
		{
			if (currentLevelSet == LevelSets[i])
			{
				index = i;				
				break;
			}
		}
		if (index <= 0) 
			return null;
		return LevelSets[index - 1];
	}
	
	/// <summary>
	/// Only NotFinished levels count; surrendered levels are skipped.
	/// </summary>
	public Level GetFirstUnfinishedLevel()
	{
		foreach (var levelset in LevelSets)
		{
			foreach(var level in levelset.Levels)
			{
				if (level.LevelState == LevelState.NotFinished) 
					return level;
			}
		}
		return null;
	}
}
