/*
 * Stores a player's campaigns, lifetime statistics, achievements and picked-grail level names, and
 * reports progress by summing level counts across campaigns.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Collections.Generic;

public class Profile  {
	public string ProfileName;
	public int profileVersion;	
	public List<Campaign> Campaigns = new List<Campaign>();
	public int TotalSavedVampires;
	public int TotalKilledVampires;
	public int TotalDestroyedWeapons;
	public int TotalFailedLevels;
	public Achievements Achievements = new Achievements();
	public List<string> PickedGrailLevels = new List<string>();

	public int CountOfLevels()
	{
		int result = 0;
		foreach (var campaign in Campaigns)
		{
			result += campaign.CountOfLevels();
		}
		return result;
	}

	public int CountOfFinishedLevels()
	{
		int result = 0;
		foreach (var campaign in Campaigns)
		{
			result += campaign.CountOfFinishedLevels();
		}
		return result;
	}

	public float GetProgress()
	{
		// Progress is a percentage, with 80 points for finished levels and 20 for achievements. 10
		// of 40 levels and 5 of 20 achievements give 20 + 5 = 25.
		return 80f * CountOfFinishedLevels() / CountOfLevels() + 20f * Achievements.GetCountOfGainedAchievements()/ Achievements.AchievementsList.Count;
	}

}
