/*
 * Checks that an unparseable stored profile still loads under its name with the default level
 * count and nothing finished.
 */
using UnityEngine;
using Xunit;

public class ProfileTests
{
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
