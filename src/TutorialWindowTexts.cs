/*
 * Builds a table from scene name to tutorial pages, once, when the class is first used. Each value
 * is an array of clusters, and each cluster is an array of pages. In Awake, WelcomeBannerScript
 * looks the table up by Application.loadedLevelName. Its Next then steps through a cluster page by
 * page and returns false at the cluster's end before moving on. Each page pairs an image name,
 * loaded from Resources under Textures/GUI/, with text from Localization.ExpandString, which is
 * given a key and an English string.
 */
using System.Collections.Generic;

// Texts for tutorial windows displayed in game.
public static class TutorialWindowTexts
{
    /// <summary>
    /// Public and mutable, so any code may add or replace entries after the static constructor has
    /// run. Keys are scene names of the form levels-BB-LL, plus _test and FirstDeath. A scene
    /// without a key gets no banner text, because WelcomeBannerScript then leaves its array null.
    /// </summary>
    public static Dictionary<string, TutorialTextItem[][]> Texts;

    /// <summary>
    /// The runtime runs this static constructor before the first access to Texts, so every entry
    /// exists by the time a banner reads the table. Entries are assigned through the indexer, so a
    /// repeated key silently replaces the earlier value instead of throwing as Dictionary.Add
    /// would.
    /// </summary>
    static TutorialWindowTexts()
    {
        Texts = new Dictionary<string, TutorialTextItem[][]>();

        // Test entry with literal, unlocalized text: two clusters of two pages. Traced through
        // Next, it shows foo (true) and bar (true), then returns false while moving to the second
        // cluster. It then shows foo2 (true) and bar2 (true), returns false, and returns false on
        // every later call.
        Texts["_test"] = new[]
        {
            new[]
            {
                new TutorialTextItem { Image = "tutorial_img_logo", Text = "foo" },
                new TutorialTextItem { Image = "tutorial_img_dawn_is_coming", Text = "bar" }
            },
            new[]
            {
                new TutorialTextItem { Image = "tutorial_img_logo", Text = "foo2" },
                new TutorialTextItem { Image = "tutorial_img_dawn_is_coming", Text = "bar2" }
            }
        };

        // Book 1

        // Level 1-1
        Texts["levels-01-01"] = new[]
        {
            new[]
            {
                new TutorialTextItem
                {
                    // One cluster of three pages: the first three Next calls show them in order
                    // and the fourth returns false. Image values are resource names without path
                    // or extension, prefixed with Textures/GUI/ when loaded. Keys ending in
                    // _TABLET carry wording about touch input, such as tapping tiles.
                    Image = "tutorial_img_logo",
                    Text = Localization.ExpandString("TUT-0101-1", "Welcome to the Vampires! tutorial.")
                },
                new TutorialTextItem
                {
                    Image = "tutorial_img_dawn_is_coming",
                    Text = Localization.ExpandString("TUT-0101-2", "Your goal is to help vampires into their crypts before dawn.")
                },
                new TutorialTextItem
                {
                    Image = "tutorial_img_rotate",
                    Text = Localization.ExpandString("TUT-0101-3_TABLET", "Tap the maze tiles with coloured borders in order to rotate them and make a safe route for the vampire.")
                }
            }
        };

        // Level 1-2
        Texts["levels-01-02"] = new[]
        {
            new[]
            {
                new TutorialTextItem
                {
                    // The image name tutorial_img_avoid_light is shared with the failure pages of
                    // levels 1-5 and 1-6, so replacing that texture changes all three.
                    Image = "tutorial_img_avoid_light",
                    Text = Localization.ExpandString("TUT-0102-1", "Avoid the light! Vampires don't like it.")
                },                
                new TutorialTextItem
                {
                    Image = "tutorial_img_tile_types",
                    Text = Localization.ExpandString("TUT-0102-2", "You can rotate the tiles with coloured border as much as you want even if vampires are walking on it.")
                }
            }
        };


        // Level 1-3
        Texts["levels-01-03"] = new[]
        {
            new[]
            {
                new TutorialTextItem
                {
                    // Two pages about optional goals; only the wording lives here, and the goals
                    // themselves are not encoded in this table.
                    Image = "tutorial_img_sleeping_vampire",
                    Text = Localization.ExpandString("TUT-0103-1", "Even if your vampire is safely home, you can try to achieve gold or emerald medal award by completing the level by reaching optional goals.")
                },
                new TutorialTextItem
                {
                    Image = "tutorial_img_medal",
                    Text = Localization.ExpandString("TUT-0103-2", "Such goals include number of saved vampires, count of level turns and completion time.")
                }
            }
        };

        // Level 1-5
        Texts["levels-01-05"] = new[]
        {
            new[]
            {
                new TutorialTextItem
                {
                    // Two clusters of one page each. The first Next shows this page, and the
                    // second returns false while moving on. The failure page appears only on a
                    // third call, so whatever calls Next decides when it is shown.
                    Image = "tutorial_img_red_vampire",
                    Text = Localization.ExpandString("TUT-0105-1", "The red vampire always chooses the left direction when he comes to the crossroads. Hint:He is holding a flask on his favourite side.")
                }
            },
            new[]
            {
                new TutorialTextItem
                {
                    // Second cluster, shown only by the Next call that follows the first cluster's
                    // false.
                    Image = "tutorial_img_avoid_light",
                    Text = Localization.ExpandString("TUT-0105-2", "No! The poor vampire is going to die in the light...")
                }
            }
        };
        
        // Level 1-6
        Texts["levels-01-06"] = new[]
        {
            new[]
            {
                new TutorialTextItem
                {
                    // Same two-cluster shape as level 1-5: one page on the vampire's turning rule,
                    // then a failure page that needs a later Next call.
                    Image = "tutorial_img_blue_vampire",
                    Text = Localization.ExpandString("TUT-0106-1", "The blue vampire is turning right whenever he can. Hint:He is holding a flask on his favourite side.")
                }
            },
            new[]
            {
                new TutorialTextItem
                {
                    // Has its own key, TUT-0106-2, although its English text matches TUT-0105-2,
                    // so the two can be translated differently.
                    Image = "tutorial_img_avoid_light",
                    Text = Localization.ExpandString("TUT-0106-2", "No! The poor vampire is going to die in the light...")
                }
            }
        };

        // Level 1-7
        Texts["levels-01-07"] = new[]
        {
            new[]
            {
                new TutorialTextItem
                {
                    // The trailing comma after the only page is legal in a C# array initializer;
                    // the cluster still holds one page.
                    Image = "tutorial_img_logo",
                    Text = Localization.ExpandString("TUT-0107-1_TABLET", "Pan the level with two fingers and use spread and pinch to  zoom in and out.")
                },                
            }
        };

        // Book 2

        // Level 2-1
        Texts["levels-02-01"] = new[]
        {
            new[]
            {
                new TutorialTextItem
                {
                    // Four pages on the spider net, shown back to back. VampireScript drops a
                    // vampire's speed to 0.006 inside a spiderNet collider and restores its
                    // original speed on exit.
                    Image = "tutorial_img_gun",
                    Text = Localization.ExpandString("TUT-0201-1", "Watch out! There is a gun trap. It fires silver bullets!")
                },
                new TutorialTextItem
                {
                    Image = "tutorial_img_spidernet",
                    Text = Localization.ExpandString("TUT-0201-2", "Use the spider net. It will slow down vampires so they can pass safely.")
                },
                new TutorialTextItem
                {
                    Image = "tutorial_img_spidernet_ico_mobile",
                    Text = Localization.ExpandString("TUT-0201-3_TABLET", "Activate the spider net mode by tapping the spider net which you can find at the bottom of the screen.")
                },
                new TutorialTextItem
                {
                    Image = "tutorial_img_spidernet",
                    Text = Localization.ExpandString("TUT-0201-4", "Place the spider net on tile where you want your vampires to be slowed down.")
                }            
            },
            new[]
            {
                new TutorialTextItem
                {
                    // Separate one-page cluster, reached only after the four-page cluster has
                    // returned false once.
                    Image = "tutorial_img_spidernet_ico_mobile",
                    Text = Localization.ExpandString("TUT-0201-5_TABLET", "Don't forget to turn off the spider net mode if you want to rotate tiles.")
                }
            
            }
        };

        // Level 2-2
        Texts["levels-02-02"] = new[]
        {
            new[]
            {                
                new TutorialTextItem
                {
                    // Single page; VampireScript reports a grail trigger to the controller through
                    // SetPickedGrail.
                    Image = "tutorial_img_grail",
                    Text = Localization.ExpandString("TUT-0202-1", "In this level, you can achieve a medal by picking up the grail.")
                }
            }
        };

        // Level 2-6
        Texts["levels-02-06"] = new[]
        {
            new[]
            {                
                new TutorialTextItem
                {
                    // Describes random path choice. VampireScript's RandomMove type picks
                    // uniformly among a tile's waypoints, excluding the one nearest the vampire.
                    Image = "tutorial_img_vampire",
                    Text = Localization.ExpandString("TUT-0206-1", "The black vampire chooses his path randomly.")
                }
            }
        };


        
        // Book 3

        // Level 3-1
        Texts["levels-03-01"] = new[]
        {
            new[]
            {                
                new TutorialTextItem
                {
                    // Single page; mirrorBeam is one of the lethal trigger tags in VampireScript.
                    Image = "tutorial_img_mirror",
                    Text = Localization.ExpandString("TUT-0301-1", "Rotating mirrors can be tricky as they reflect the light.")
                }            
            }
        };

        // Level 3-6
        Texts["levels-03-06"] = new[]
        {            
            new[]
            {                
                new TutorialTextItem
                {
                    // Three garlic pages in one cluster, shown back to back before Next first
                    // returns false.
                    Image = "tutorial_img_garlic",
                    Text = Localization.ExpandString("TUT-0306-1", "Use garlic to repel vampires. If they encounter it, they turn back.")
                },
                new TutorialTextItem
                {
                    Image = "tutorial_img_garlic_ico_mobile",
                    Text = Localization.ExpandString("TUT-0306-2_TABLET", "Garlic is operated the same way as spider net.")
                },
                new TutorialTextItem
                {
                    Image = "tutorial_img_garlic2",
                    Text = Localization.ExpandString("TUT-0306-3", "Be careful! Don't throw garlic directly on vampires. They die.")
                }
            }
        };

        // Book 4

        // Level 4-1
        Texts["levels-04-01"] = new[]
        {
            new[]
            {                
                new TutorialTextItem
                {
                    // Single page; in VampireScript, pike is a lethal trigger tag and pikeAvoided
                    // grants an achievement.
                    Image = "tutorial_img_pike",
                    Text = Localization.ExpandString("TUT-0401-1", "Wooden pikes were never good for vampire's health which applies doubly so for mobile wooden pikes.")
                }
            }
        };

        // Level 4-4
        Texts["levels-04-04"] = new[]
        {
            new[]
            {                
                new TutorialTextItem
                {
                    // Three queen pages in one cluster; the first and third reuse the same image
                    // name.
                    Image = "tutorial_img_queen_weapon",
                    Text = Localization.ExpandString("TUT-0404-1", "The vampire queen can destroy all traps that are in her sight.")
                },
                new TutorialTextItem
                {
                    Image = "tutorial_img_queen_death",
                    Text = Localization.ExpandString("TUT-0404-2", "But don't let your queen die or you fail the level!")
                },
                new TutorialTextItem
                {
                    Image = "tutorial_img_queen_weapon",
                    Text = Localization.ExpandString("TUT-0404-3", "There are three vampire queens: Red, Blue, and Black. They follow the same movement rules as ordinary vampires.")
                }
            }
        };
        
        // Book 5

        // Level 5-1
        Texts["levels-05-01"] = new[]
        {
            new[]
            {                
                new TutorialTextItem
                {
                    // Two one-page clusters, so the second explanation appears only after Next has
                    // returned false once.
                    Image = "tutorial_img_autorotate",
                    Text = Localization.ExpandString("TUT-0501-1", "The mechanical maze nodes are rotating periodically. Each node has its own rotating frequency.")
                }
            },
            new[]
            {                
                new TutorialTextItem
                {
                    Image = "tutorial_img_autorotate",
                    Text = Localization.ExpandString("TUT-0501-2", "Some nodes rotate always while the others only  for a limited time.")
                }
            }
        };
        

        // Book 6

        // Level 6-1
        Texts["levels-06-01"] = new[]
        {
            new[]
            {                
                new TutorialTextItem
                {
                    // Two pages in one cluster that share the tutorial_img_trigger image.
                    Image = "tutorial_img_trigger",
                    Text = Localization.ExpandString("TUT-0601-1", "Presure plates can do many different things so be careful when stepping on them.")
                },
                new TutorialTextItem
                {
                    Image = "tutorial_img_trigger",
                    Text = Localization.ExpandString("TUT-0601-2", "In this level they will rotate the tiles. They are for single use only.")
                }
            }
        };

        // Level 6-2
        Texts["levels-06-02"] = new[]
        {
            new[]
            {                
                new TutorialTextItem
                {
                    // Single page whose _TABLET key and _mobile image name both go with touch
                    // panning.
                    Image = "tutorial_img_levelpan_mobile",
                    Text = Localization.ExpandString("TUT-0602-1_TABLET", "This is one huge level! Don't forget to slide your finger to pan.")
                }
            }
        };

        // Book 7

        // Level 7-1
        Texts["levels-07-01"] = new[]
        {
            new[]
            {                
                new TutorialTextItem
                {
                    // Single page; in VampireScript, a mine a vampire touches is removed from both
                    // the mine set and the trap set.
                    Image = "tutorial_img_miner",
                    Text = Localization.ExpandString("TUT-0701-1", "Beware of manic miner! He lays anti-vampire-mines in the maze!")
                }
            }
        };

        // Level 7-2
        Texts["levels-07-02"] = new[]
        {
            new[]
            {                
                new TutorialTextItem
                {
                    // Single page that reuses the image name from level 7-1.
                    Image = "tutorial_img_miner",
                    Text = Localization.ExpandString("TUT-0702-1", "The vampire queen can destroy mines in her sight in the same way as weapons.")
                }
            }
        };

        // Level 7-5
        Texts["levels-07-05"] = new[]
        {
            new[]
            {                
                new TutorialTextItem
                {
                    // Two pages, one image, one cluster.
                    Image = "tutorial_img_shooter",
                    Text = Localization.ExpandString("TUT-0705-1", "Watch out! Now the assassins are freely walking in the maze. Avoid them or they will shoot the vampires.")
                },
                new TutorialTextItem
                {
                    Image = "tutorial_img_shooter",
                    Text = Localization.ExpandString("TUT-0705-2", "But do not despair. You can ged rid of them if you approach them from the back carefully.")
                }
            }
        };

        // Special texts

        Texts["FirstDeath"] = new[]
        {
            new[]
            {
                new TutorialTextItem
                {
                    // FirstDeath does not follow the levels-BB-LL pattern, so WelcomeBannerScript
                    // picks it up only if the loaded scene has that exact name. Otherwise it is
                    // reached by reading Texts with this key. Both pages share one image.
                    Image = "tutorial_img_surrender_ico",                    
                    Text = Localization.ExpandString("FirstDeath01", "You failed the level but don't despair. If you are really stuck skip failed levels with the level skip button.")
                },
                new TutorialTextItem
                {
                    Image = "tutorial_img_surrender_ico",                    
                    Text = Localization.ExpandString("FirstDeath02", "In general you have up to five level skips. When your level skips are depleted, simply solve some of the skipped levels to get your level skips back.")
                }
            }
        };
    }
}
