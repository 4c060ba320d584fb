/*
 * Holds the game's static profile state, made of the current profile, the level being played and a
 * few settings, all kept in PlayerPrefs. A profile is stored as XML under its own name, and the
 * current profile's name is stored under "currentProfileName". CurrentProfile loads lazily,
 * LoadProfile switches profiles, Save writes back, and ResetCurrentProfile overwrites the stored
 * data with a fresh profile. A missing or unreadable stored profile yields a fresh full profile
 * instead of an error. Loading can merge two copies of a profile, keeping the higher value of each
 * level state, flag and counter.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;
using System;
using System.Xml.Serialization;
using System.Text;

public class ProfileProvider
{

	/// <summary>
	/// The six names double as PlayerPrefs keys for the stored profiles and as the cases in
	/// GetProfileTexture.
	/// </summary>
	public const string profile1 = "Vampirus";
	public const string profile2 = "Nosferio";
	public const string profile3 = "Xavier";
	public const string profile4 = "Bloodien";
	public const string profile5 = "Roxana";
	public const string profile6 = "Beatrix";
	
	public static int MaxSurrendedLevelsInCampaign = 5;

	private static Profile currentProfile;

	//Properties used to track consecutive fails and surrenders in a level.
	public static Level CurrentLevel;
	public static int CurrentLevelFails;
	public static bool CurrentLevelStateChanged;
	public static LevelState CurrentLevelPreviousState;

	public static float SFXVolume;

	public static Texture GetProfileTexture (string profileName)
	{
		// The default texture covers profile1 and any name not listed below.
		string texture = "Black_male";
		switch (profileName) {
		case profile2:
			texture = "Red_male";
			break;
		case profile3:
			texture = "Blue_male";
			break;
		case profile4:
			texture = "Black_female";
			break;
		case profile5:
			texture = "Red_female";
			break;
		case profile6:
			texture = "Blue_female";
			break;
		}
		return Resources.Load ("Textures/menu/" + texture) as Texture;
	}

	public static Profile CurrentProfile ()
	{
		// Loaded on first use; later calls return the same instance until LoadProfile or
		// ResetCurrentProfile replaces it.
		if (currentProfile == null) {
			string currentProfileName = profile1;
			if (PlayerPrefs.HasKey ("currentProfileName")) {
				currentProfileName = PlayerPrefs.GetString ("currentProfileName");
			}
			LoadProfile (currentProfileName);
		}
		return currentProfile;
	}

	//Reader settings that keep DTDs and external entities out of stored profiles.
	private static XmlReaderSettings SafeReaderSettings ()
	{
		XmlReaderSettings settings = new XmlReaderSettings ();
		// A stored profile containing a DTD makes deserialization throw, and the callers' catch
		// blocks turn that into a fresh profile.
		settings.ProhibitDtd = true;
		settings.XmlResolver = null;
		return settings;
	}

	/// <summary>
	/// Unlike LoadProfile, this neither sets currentProfile nor writes "currentProfileName", so it
	/// can read any profile without switching.
	/// </summary>
	public static Profile LoadProfileWithoutRegistering (string profileName)
	{
		Profile profile;

		if (PlayerPrefs.HasKey (profileName)) {
			string profileContent = PlayerPrefs.GetString (profileName);
			System.IO.StringReader sr = new System.IO.StringReader (profileContent);
			XmlSerializer serializer = new XmlSerializer (typeof(Profile));
			try {
				profile = serializer.Deserialize (XmlReader.Create (sr, SafeReaderSettings ())) as Profile;
			} catch {
				// Any parse failure is swallowed and replaced by an empty profile that is not
				// saved, so the stored string stays as it was.
				profile = CreateEmptyProfile (profileName);
			}
		} else {
			profile = CreateEmptyProfile (profileName);
		}

		return profile;
	}

	//We need to assign higher priority to certain levels to be kept. e.g. Gold > Finished > Surrended
	private static int AssignLevelStatePriority (LevelState state)
	{
		// Higher numbers win in GetMaxLevelState; a state not listed here gets 0, the same as
		// NotFinished.
		switch (state) {
		case LevelState.NotFinished:
			return 0;
		case LevelState.Surrended:
			return 1;
		case LevelState.Finished:
			return 2;
		case LevelState.Silver:
			return 3;
		case LevelState.Gold:
			return 4;
		}
		return 0;
	}

	//Logic to keep the highest level state based on its priority.
	private static LevelState GetMaxLevelState (LevelState local, LevelState cloud)
	{
		int cloudPriority = AssignLevelStatePriority (cloud);
		int localPriority = AssignLevelStatePriority (local);
		// On equal priority the second argument wins.
		return localPriority > cloudPriority ? local : cloud;
	}

	//Compares both cloud and local profiles and keeps the data with higher value.
	private static void CompareAndMergeProfiles (Profile tmpProfile, Profile currentProfile)
	{
		// Level sets and levels are matched by index over tmpProfile's counts. currentProfile must
		// have at least as many sets, levels and achievements, or the indexing throws.
		for (int i = 0; i < tmpProfile.Campaigns [0].LevelSets.Count; i++) {
			LevelSet tmpLevelSet = tmpProfile.Campaigns [0].LevelSets [i];
			LevelSet currentLevelSet = currentProfile.Campaigns [0].LevelSets [i];
			for (int j = 0; j < tmpLevelSet.Levels.Count; j++) {
				Level currentLvl = currentLevelSet.Levels [j];
				Level tmpLvl = tmpLevelSet.Levels [j];
				// Grail flags and achievements are merged with OR, so once set in either copy they
				// stay set.
				currentLvl.GrailPicked = tmpLvl.GrailPicked || currentLvl.GrailPicked;
				// tmp is passed as local and current as cloud, so ties keep currentProfile's
				// state; for example, Silver against Gold keeps Gold, and Finished against
				// Surrended keeps Finished.
				currentLvl.LevelState = GetMaxLevelState (tmpLvl.LevelState, currentLvl.LevelState);
			}
		}

		// Each total keeps the larger of the two values.
		if (tmpProfile.TotalFailedLevels > currentProfile.TotalFailedLevels) {
			currentProfile.TotalFailedLevels = tmpProfile.TotalFailedLevels;
		}

		if (tmpProfile.TotalDestroyedWeapons > currentProfile.TotalDestroyedWeapons) {
			currentProfile.TotalDestroyedWeapons = tmpProfile.TotalDestroyedWeapons;
		}

		if (tmpProfile.TotalKilledVampires > currentProfile.TotalKilledVampires) {
			currentProfile.TotalKilledVampires = tmpProfile.TotalKilledVampires;
		}

		if (tmpProfile.TotalSavedVampires > currentProfile.TotalSavedVampires) {
			currentProfile.TotalSavedVampires = tmpProfile.TotalSavedVampires;
		}

		for (int i = 0; i < tmpProfile.Achievements.AchievementsList.Count; i++) {
			Achievement currentAchievement = currentProfile.Achievements.AchievementsList [i];
			Achievement tmpAchievement = tmpProfile.Achievements.AchievementsList [i];
			currentAchievement.Achieved = tmpAchievement.Achieved || currentAchievement.Achieved;
		}

		for (int i = 0; i < tmpProfile.PickedGrailLevels.Count; i++) {
			// Grail levels are joined as a union; entries already present are skipped, so no
			// duplicates are added.
			if (!currentProfile.PickedGrailLevels.Contains (tmpProfile.PickedGrailLevels [i])) {
				currentProfile.PickedGrailLevels.Add (tmpProfile.PickedGrailLevels [i]);
			}
		}
	}

	public static Profile LoadProfile (string profileName)
	{
		// The name is written before loading, so even a missing or corrupt profile becomes the
		// current one.
		PlayerPrefs.SetString ("currentProfileName", profileName);

		if (PlayerPrefs.HasKey (profileName)) {
			string profileCloud = PlayerPrefs.GetString (profileName);
			string profileLocal = PlayerPrefs.GetString (profileName);
			
			System.IO.StringReader srCloud = new System.IO.StringReader (profileCloud);
			XmlSerializer serializerCloud = new XmlSerializer (typeof(Profile));
			try {
				// currentProfile is replaced before any merge, and CompareAndMergeProfiles then
				// writes the merged values into it in place.
				currentProfile = serializerCloud.Deserialize (XmlReader.Create (srCloud, SafeReaderSettings ())) as Profile;
			} catch {
				currentProfile = CreateEmptyProfile (profileName);
			}

			//Cloud and local profiles are not the same. So we need to merge them.
			if (!profileCloud.Equals (profileLocal)) {
				Profile tmpProfile;
				System.IO.StringReader srLocal = new System.IO.StringReader (profileLocal);
				XmlSerializer serializerLocal = new XmlSerializer (typeof(Profile));
				try {
					tmpProfile = serializerLocal.Deserialize (XmlReader.Create (srLocal, SafeReaderSettings ())) as Profile;
				} catch {
					tmpProfile = CreateEmptyProfile (profileName);
				}
				CompareAndMergeProfiles (tmpProfile, currentProfile);
			}
		} else {
			// A profile never stored before starts empty and is persisted only when Save is called
			// for it.
			currentProfile = CreateEmptyProfile (profileName);
		}

		return currentProfile;
	}

	public static void ResetCurrentProfile ()
	{
		// Resets the profile last loaded, or profile1 if none is loaded yet.
		string profileName = currentProfile != null ? currentProfile.ProfileName : profile1;
		currentProfile = CreateEmptyProfile (profileName);
		// This overwrites the stored XML under the profile's name, so its old progress is lost.
		Save (currentProfile);
		PlayerPrefs.SetString ("currentProfileName", profileName);
	}
	
	//Serializes/saves a profile in a PlayerPrefs string.
	public static void Save (Profile profile)
	{
		StringBuilder sb = new StringBuilder ();
		System.IO.StringWriter sw = new System.IO.StringWriter (sb);
		XmlSerializer writer = new XmlSerializer (typeof(Profile));
		writer.Serialize (sw, profile);
		string strSerialization = sb.ToString ();
		// The profile's name is the PlayerPrefs key, so saving two profiles with the same name
		// keeps only the last one.
		PlayerPrefs.SetString (profile.ProfileName, strSerialization);
	}

	public static void LoadLevel (Level level)
	{
		// Starts fresh per-level tracking: the fail count and state-change flag are reset, and the
		// level's state on entry is kept for later comparison.
		CurrentLevel = level;
		CurrentLevelFails = 0;
		CurrentLevelStateChanged = false;
		CurrentLevelPreviousState = level.LevelState;

		GameLogicCommon.LoadScene (level.SceneName);
	}

	public static Profile CreateEmptyProfile (string profileName)
	{
		// Every empty profile made here uses the full nine-set layout.
		return CreateEmptyFullProfile (profileName);
	}

	//Adds levels to a profile LevelSet entity.
	private static void AddToLevelSet (LevelSet levelSet, string[] levels) {
		foreach (string level in levels) {
			Level l = new Level ();
			// Each name gets a "levels-" prefix, so "01-03" becomes scene "levels-01-03".
			l.SceneName = "levels-" + level;
			levelSet.Levels.Add (l);
		}
	}

	//Creates a demo profile
	public static Profile CreateEmptyDemoProfile (string profileName)
	{
		Profile profile = new Profile ();
		profile.ProfileName = profileName;
		profile.Achievements.AchievementsList = Achievements.CreateEmptyAchievements ();
		
		profile.Campaigns.Add (new Campaign ());
		
		LevelSet levelSet1 = new LevelSet ();
		AddToLevelSet (levelSet1, new string[] {"01-01", "01-02", "01-03", "01-04", "01-05", "01-06", "02-01", "02-02"});
		levelSet1.Ordered = true;
		profile.Campaigns [0].LevelSets.Add (levelSet1);

		LevelSet levelSet2 = new LevelSet ();
		AddToLevelSet (levelSet2, new string[] {"01-01"});
		levelSet2.Ordered = true;
		profile.Campaigns [0].LevelSets.Add (levelSet2);

		return profile;
	}

	//Creates a full profile
	public static Profile CreateEmptyFullProfile (string profileName)
	{
		Profile profile = new Profile ();
		profile.ProfileName = profileName;
		profile.Achievements.AchievementsList = Achievements.CreateEmptyAchievements ();
		
		profile.Campaigns.Add (new Campaign ());
		
		// Worlds 1 to 8 get eight levels each and world 9 gets one, 65 levels in all; names are
		// zero-padded, so world 3 level 7 is "levels-03-07".
		int totalWorlds = 9;
		int totalLevels = 8;
		for (int worlds = 1; worlds <= totalWorlds; worlds++) {
			LevelSet levelSet = new LevelSet ();
			levelSet.Ordered = true;
			int maxLevelsPerWorld = worlds == totalWorlds ? 1 : totalLevels;
			for (int levels = 1; levels <= maxLevelsPerWorld; levels++) {
				Level level = new Level ();
				string levelName = "levels-" + String.Format ("{0:00}", worlds) + "-" + String.Format ("{0:00}", levels);
				level.SceneName = levelName;
				level.LevelState = LevelState.NotFinished;
				levelSet.Levels.Add (level);
			}
			profile.Campaigns [0].LevelSets.Add (levelSet);
		}
		return profile;
	}

	public static bool IsGameActivated {
		get {
			return true;
		}
	}

	public static bool ColourLights {
		// Stored as 1 or 0, since PlayerPrefs has no bool type.
		set { 
			int c = 0; 
			if (value) {
				c = 1;
			} else {
				c = 0;
			}
			PlayerPrefs.SetInt ("ColourLights", c);
		}
		get { 
			// Defaults to on when nothing is stored; any nonzero stored value reads as on.
			bool b = true;
			if (PlayerPrefs.HasKey ("ColourLights")) {
				int c = PlayerPrefs.GetInt ("ColourLights");
				if (c != 0) {
					b = true;
				} else {
					b = false;
				}
			}
			return b;
		}
	}

	private static Dictionary<string, int> bl;
}
