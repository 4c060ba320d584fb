/*
 * Defines the achievement catalogue a profile carries. Each Achievement record pairs an
 * AchievementNames value with localization keys for its title and body, an image name, and flags
 * for category, kind and secrecy. Achievements holds these records in a list and answers lookups
 * by name with a linear scan that stops at the first match. CreateEmptyAchievements builds the
 * starting list with nothing achieved. SetAchievement flips one entry and saves the current
 * profile through ProfileProvider right away, so each unlock is persisted as it happens. The menu
 * script reads the same list, in order, to lay out its badge grid.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A name is stored once per profile when it is achieved.
/// Values are matched against Achievement.NameEnum; undefined is the default for an Achievement
/// whose NameEnum was never set, so no real entry should use it.
/// </summary>
public enum AchievementNames
{
    undefined,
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
    KilledByMine,
    AvoidedWeapon,
    AvoidedMirror,
    AvoidedPike,
    FailDawnFirstTime,
    FailInRowSameLevel5,
    FailInRowSameLevel10,
    MedalFirstGold,
    MedalEntireBookGold, 
    Medal30GoldLevels, 
    MedalAllGold,
	GrailFirst,
    Grail15,
    GrailInAllLevels,
    QueenAtHomeFirst,
    QueenDestroysWeapons10,
    QueenKilled,
    VampireWellFall,
    RotationMaster,
    KilledAssassin,
    /// <summary>
    /// SuccessInRow5, SuccessInRow10, Synchro and TornadoTwister have no entry in
    /// CreateEmptyAchievements. On a list built from it, SetAchievement with these names changes
    /// nothing and IsAchieved returns false.
    /// </summary>
    SuccessInRow5,
    SuccessInRow10,
    Synchro,
    TornadoTwister
}

/// <summary>
/// General is the first member and so is the value of any entry that never sets GameType.
/// </summary>
public enum AchievementGameType
{
    General,
    Arcade,
    Campaign,
    InGame,
    EndLevel
}

/// <summary>
/// Whether the achievement rewards good play or records a mishap.
/// Defaults to Positive; the entries that count failures or deaths set Negative explicitly.
/// </summary>
public enum AchievementType
{
    Positive,
    Negative
}

/// <summary>
/// NotSecret is the default. Public shares its underlying value, so Public == NotSecret is true and
/// either name can be used. The menu hides an entry's image, title and description only while it is
/// Secret and not yet achieved.
/// </summary>
public enum AchievementSecret
{
    NotSecret,
    Secret,
    Public = NotSecret
}

/// <summary>
/// Name and Description hold localization keys, not display text; the menu expands them with
/// Localization.ExpandString. Image is a texture name under Textures/GUI/Achievements. The menu
/// loads it as is once achieved and with a _bw suffix before that. Fields left unset take their
/// defaults: General, Positive, NotSecret and Achieved false.
/// </summary>
public class Achievement
{
    public AchievementNames NameEnum;
    public string Name;
    public string Description;
    public string Image;
	public bool Achieved;
    public AchievementGameType GameType;
    public AchievementType Type;
    public AchievementSecret Secret;
}

public class Achievements
{
    /// <summary>
    /// Entries keep insertion order. Every lookup returns the first entry whose NameEnum matches,
    /// so if a name appears twice, only its first entry is ever read or set.
    /// </summary>
    public List<Achievement> AchievementsList = new List<Achievement>();

    /// <summary>
    /// Leaves AchievementsList empty. Until entries are added, the count is 0, GetAchievement
    /// returns null and IsAchieved returns false.
    /// </summary>
    public Achievements()
    {
    }

    /// <summary>
    /// Walks the whole list and counts the set Achieved flags. With the list from
    /// CreateEmptyAchievements, the result runs from 0 to 32.
    /// </summary>
    public int GetCountOfGainedAchievements()
    {
       int count = 0;
        foreach (Achievement achievement in AchievementsList)
        {
            if (achievement.Achieved)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Marks the first matching entry as achieved and saves at once. The save runs on every match,
    /// even for an entry that was already achieved. When no entry matches, nothing is saved.
    /// </summary>
    public void SetAchievement(AchievementNames name)
    {
        foreach (Achievement achievement in AchievementsList)
        {
            if (achievement.NameEnum == name)
            {
                achievement.Achieved = true;
                // Saves whichever profile ProfileProvider.CurrentProfile returns at this moment.
                ProfileProvider.Save(ProfileProvider.CurrentProfile());
                break;
            }
        }
    }

    /// <summary>
    /// Returns the stored object itself, so setting Achieved on it changes the list without any
    /// save. Returns null when no entry matches, so callers must check for null.
    /// </summary>
    public Achievement GetAchievement(AchievementNames name)
    {
        foreach (Achievement achievement in AchievementsList)
        {
            if (achievement.NameEnum == name)
            {
                return achievement;
            }
        }
        return null;
    }

    /// <summary>
    /// Unlike GetAchievement, an unknown name reads as false rather than null. A caller therefore
    /// cannot tell a missing entry from a locked one.
    /// </summary>
    public bool IsAchieved(AchievementNames name)
    {
        foreach (Achievement achievement in AchievementsList)
        {
            if (achievement.NameEnum == name)
            {
                return achievement.Achieved;
            }
        }
        return false;
    }

	/// <summary>
	/// Builds 32 entries, all unachieved. List order is display order: the menu places 8 badges per
	/// row. The 9th entry, KilledByMirror, starts the second row, and KilledAssassin, the 32nd,
	/// ends the fourth. FailDawnFirstTime comes before KilledByMine here, unlike in the enum. Only
	/// the grid position depends on this, because lookups go by NameEnum.
	/// </summary>
	public static List<Achievement> CreateEmptyAchievements()
	{
	   List<Achievement> achievements = new List<Achievement>();
        // Keys follow ACHI-<name>-TITLE and ACHI-<name>-BODY, and Image matches the enum name. A
        // new entry needs both localization keys and both textures, <Image> and <Image>_bw, for
        // the menu to display it.
        achievements.Add(new Achievement
            {
                NameEnum = AchievementNames.Saved10,
                Name = "ACHI-Saved10-TITLE", 
                Description = "ACHI-Saved10-BODY",
                Image = "Saved10"
            });
        achievements.Add(new Achievement
            {
                NameEnum = AchievementNames.Saved50,
                Name = "ACHI-Saved50-TITLE", 
                Description = "ACHI-Saved50-BODY",
                Image = "Saved50"
            });
        achievements.Add(new Achievement
            {
                NameEnum = AchievementNames.Saved100,
                Name = "ACHI-Saved100-TITLE",  
                Description = "ACHI-Saved100-BODY",
                Image = "Saved100"
            });
        achievements.Add(new Achievement
            {
                NameEnum = AchievementNames.Saved500,
                Name = "ACHI-Saved500-TITLE",
                Description = "ACHI-Saved500-BODY",
                Image = "Saved500"
            });
		achievements.Add(new Achievement
		    {
                NameEnum = AchievementNames.Killed10,
		        Name = "ACHI-Killed10-TITLE",
		        Description = "ACHI-Killed10-BODY",
                Image = "Killed10",
                Type = AchievementType.Negative
		    });
		achievements.Add(new Achievement
		    {
                NameEnum = AchievementNames.Killed50,
		        Name = "ACHI-Killed50-TITLE",
		        Description = "ACHI-Killed50-BODY",
                Image = "Killed50",
                Type = AchievementType.Negative
		    });
		achievements.Add(new Achievement
		    {
                NameEnum = AchievementNames.Killed100,
		        Name = "ACHI-Killed100-TITLE",
		        Description = "ACHI-Killed100-BODY",
                Image = "Killed100",
                Type = AchievementType.Negative
		    });
		achievements.Add(new Achievement
		    {
                NameEnum = AchievementNames.Killed500,
		        Name = "ACHI-Killed500-TITLE",
		        Description = "ACHI-Killed500-BODY",
                Image = "Killed500",
                Type = AchievementType.Negative
		    });
		achievements.Add(new Achievement
		    {
                NameEnum = AchievementNames.KilledByMirror,
		        Name = "ACHI-KilledByMirror-TITLE",
		        Description = "ACHI-KilledByMirror-BODY",
                Image = "KilledByMirror",
                Type = AchievementType.Negative
		    });
		achievements.Add(new Achievement
		    {
                NameEnum = AchievementNames.KilledByPike,
		        Name = "ACHI-KilledByPike-TITLE",
		        Description = "ACHI-KilledByPike-BODY",
                Image = "KilledByPike",
                Type = AchievementType.Negative
		    });
		achievements.Add(new Achievement
		    {
                NameEnum = AchievementNames.KilledByWeapon,
		        Name = "ACHI-KilledByWeapon-TITLE",
		        Description = "ACHI-KilledByWeapon-BODY",
                Image = "KilledByWeapon",
                Type = AchievementType.Negative
		    });
		achievements.Add(new Achievement
		    {
                NameEnum = AchievementNames.KilledByLight,
		        Name = "ACHI-KilledByLight-TITLE",
		        Description = "ACHI-KilledByLight-BODY",
                Image = "KilledByLight",
                Type = AchievementType.Negative
		    });
		// Secret and Negative. Until it is achieved, the menu shows the Unknown image, ??? as the
		// title and the ACHI-SECRET text.
		achievements.Add(new Achievement
		    {
                NameEnum = AchievementNames.FailDawnFirstTime,
		        Name = "ACHI-FailDawnFirstTime-TITLE",
		        Description = "ACHI-FailDawnFirstTime-BODY",
                Image = "FailDawnFirstTime",
                Type = AchievementType.Negative,
                Secret = AchievementSecret.Secret
		    });
		achievements.Add(new Achievement
		    {
                NameEnum = AchievementNames.KilledByMine,
                Name = "ACHI-KilledByMine-TITLE",
                Description = "ACHI-KilledByMine-BODY",
                Image = "KilledByMine",
                Type = AchievementType.Negative
            });
		achievements.Add(new Achievement
		    {
                NameEnum = AchievementNames.AvoidedWeapon,
                Name = "ACHI-AvoidedWeapon-TITLE",
                Description = "ACHI-AvoidedWeapon-BODY",
                Image = "AvoidedWeapon"
            });
		achievements.Add(new Achievement
		    {
                NameEnum = AchievementNames.AvoidedMirror,
		        Name = "ACHI-AvoidedMirror-TITLE",
		        Description = "ACHI-AvoidedMirror-BODY",
		        Image = "AvoidedMirror"
		    });
		achievements.Add(new Achievement
		    {
                NameEnum = AchievementNames.AvoidedPike,
		        Name = "ACHI-AvoidedPike-TITLE",
		        Description = "ACHI-AvoidedPike-BODY",
		        Image = "AvoidedPike"
		    });
		achievements.Add(new Achievement
		    {
                NameEnum = AchievementNames.FailInRowSameLevel5,
		        Name = "ACHI-FailInRowSameLevel5-TITLE",
		        Description = "ACHI-FailInRowSameLevel5-BODY",
		        Image = "FailInRowSameLevel5",
                Type = AchievementType.Negative,
                Secret = AchievementSecret.Secret
		    });
		achievements.Add(new Achievement
		    {
                NameEnum = AchievementNames.FailInRowSameLevel10,
		        Name = "ACHI-FailInRowSameLevel10-TITLE",
		        Description = "ACHI-FailInRowSameLevel10-BODY",
		        Image = "FailInRowSameLevel10",
                Type = AchievementType.Negative,
                Secret = AchievementSecret.Secret
		    });
		// The four medal entries are the only ones that set GameType, and they set it to Campaign.
		achievements.Add(new Achievement
		    {
                NameEnum = AchievementNames.MedalFirstGold,
                Name = "ACHI-MedalFirstGold-TITLE",
                Description = "ACHI-MedalFirstGold-BODY",
                Image = "MedalFirstGold",
                GameType = AchievementGameType.Campaign
		    });
		achievements.Add(new Achievement
		    {
                NameEnum = AchievementNames.MedalEntireBookGold,
                Name = "ACHI-MedalEntireBookGold-TITLE",
                Description = "ACHI-MedalEntireBookGold-BODY",
                Image = "MedalEntireBookGold",
                GameType = AchievementGameType.Campaign
            });
		achievements.Add(new Achievement
		    {
                NameEnum = AchievementNames.Medal30GoldLevels,
                Name = "ACHI-Medal30GoldLevels-TITLE",
                Description = "ACHI-Medal30GoldLevels-BODY",
                Image = "Medal30GoldLevels",
                GameType = AchievementGameType.Campaign
            });
		achievements.Add(new Achievement
		    {
                NameEnum = AchievementNames.MedalAllGold,
                Name = "ACHI-MedalAllGold-TITLE",
                Description = "ACHI-MedalAllGold-BODY",
                Image = "MedalAllGold",
                GameType = AchievementGameType.Campaign
            });
		achievements.Add(new Achievement
		    {
                NameEnum = AchievementNames.GrailFirst,
                Name = "ACHI-GrailFirst-TITLE",
                Description = "ACHI-GrailFirst-BODY",
                Image = "GrailFirst"
            });
		achievements.Add(new Achievement
		    {
                NameEnum = AchievementNames.Grail15,
                Name = "ACHI-Grail15-TITLE",
                Description = "ACHI-Grail15-BODY",
                Image = "Grail15"
            });
		achievements.Add(new Achievement
		    {
                NameEnum = AchievementNames.GrailInAllLevels,
                Name = "ACHI-GrailInAllLevels-TITLE",
                Description = "ACHI-GrailInAllLevels-BODY",
                Image = "GrailInAllLevels"
            });
		achievements.Add(new Achievement
		    {
                NameEnum = AchievementNames.QueenAtHomeFirst,
                Name = "ACHI-QueenAtHomeFirst-TITLE",
                Description = "ACHI-QueenAtHomeFirst-BODY",
                Image = "QueenAtHomeFirst"
            });
		achievements.Add(new Achievement
		    {
                NameEnum = AchievementNames.QueenDestroysWeapons10,
                Name = "ACHI-QueenDestroysWeapons10-TITLE",
                Description = "ACHI-QueenDestroysWeapons10-BODY",
                Image = "QueenDestroysWeapons10"
            });
		achievements.Add(new Achievement
		    {
                NameEnum = AchievementNames.QueenKilled,
                Name = "ACHI-QueenKilled-TITLE",
                Description = "ACHI-QueenKilled-BODY",
                Image = "QueenKilled",
                Type = AchievementType.Negative,
                Secret = AchievementSecret.Secret
            });

		achievements.Add(new Achievement
		    {
                NameEnum = AchievementNames.VampireWellFall,
		        Name = "ACHI-VampireWellFall-TITLE",
		        Description = "ACHI-VampireWellFall-BODY",
		        Image = "VampireWellFall",
                Type = AchievementType.Negative,
                Secret = AchievementSecret.Secret
		    });

		// Secret but left Positive, which shows that secrecy and type are set independently.
		achievements.Add(new Achievement
		    {
                NameEnum = AchievementNames.RotationMaster,
		        Name = "ACHI-RotationMaster-TITLE",
		        Description = "ACHI-RotationMaster-BODY",
                Image = "RotationMaster",
                Secret = AchievementSecret.Secret
		    });

        achievements.Add(new Achievement
        {
            NameEnum = AchievementNames.KilledAssassin,
            Name = "ACHI-KilledAssassin-TITLE",
            Description = "ACHI-KilledAssassin-BODY",
            Image = "KilledAssassin"
        });
	    // Each call builds new objects, so the lists it returns share no entries with each other.
	    return achievements;
	}
}
