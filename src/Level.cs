/*
 * Describes one level's scene, result state and grail and tutorial flags, and finds the campaign
 * or level set that contains it inside a Profile.
 */
using UnityEngine;

public class Level  {
	public string SceneName;
	public LevelState LevelState;
	public bool GrailPicked;
	public bool HasGrail = true;
	public bool ShowTutorials = true;
	public Vector3 CameraPosition = Vector3.zero;
	
	public bool IsFinished()
	{
		// Any state ordered at or after Surrended in LevelState counts as finished, so the enum's
		// declaration order decides this.
		return LevelState >= LevelState.Surrended;
	}
	
	public Campaign GetParentCampaign(Profile profile)
	{
		// Both parent lookups compare levels by reference across the whole profile and return null
		// if this instance is not in it.
		foreach (var campaign in profile.Campaigns)
			foreach (var levelSet in campaign.LevelSets)
				foreach (var level in levelSet.Levels)
					if (level == this)	
						return campaign;			
		return null;
	}
	
	public LevelSet GetParentLevelSet(Profile profile)
	{
		foreach (var campaign in profile.Campaigns)
			foreach (var levelSet in campaign.LevelSets)
				foreach (var level in levelSet.Levels)
					if (level == this)	
						return levelSet;			
		return null;
	}
}
