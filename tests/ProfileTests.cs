using UnityEngine;
using Xunit;

public class ProfileTests
{
	[Fact]
	public void ProgressLastsInPlayerPrefs()
	{
		Fresh.Game();
		Profile profile = ProfileProvider.LoadProfile(ProfileProvider.profile3);
		profile.Campaigns[0].LevelSets[0].Levels[0].LevelState = LevelState.Gold;
		profile.Achievements.SetAchievement(AchievementNames.Saved10);

		PlayerPrefs.Reload();
		Profile loaded = ProfileProvider.LoadProfile(ProfileProvider.profile3);

		Assert.NotSame(profile, loaded);
		Assert.Equal(LevelState.Gold, loaded.Campaigns[0].LevelSets[0].Levels[0].LevelState);
		Assert.True(loaded.Achievements.IsAchieved(AchievementNames.Saved10));
		Assert.False(loaded.Achievements.IsAchieved(AchievementNames.Saved50));
		Assert.Equal(ProfileProvider.profile3, PlayerPrefs.GetString("currentProfileName"));
	}

	[Fact]
	public void CorruptStoredProfileLoadsEmpty()
	{
		Fresh.Game();
		PlayerPrefs.SetString(ProfileProvider.profile2, "<Profile><Campaigns>");

		Profile loaded = ProfileProvider.LoadProfile(ProfileProvider.profile2);

		Assert.Equal(ProfileProvider.profile2, loaded.ProfileName);
		Assert.Equal(65, loaded.CountOfLevels());
		Assert.Equal(0, loaded.CountOfFinishedLevels());
	}
}
