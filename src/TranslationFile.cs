/*
 * Builds the string tables that localized texts are looked up in. FillTranslationData takes a
 * dictionary keyed by LanguageEnum and gives each language it fills its own inner dictionary that
 * maps a key to a display text. Only the English filler adds entries. The Czech and German fillers
 * run in the same pass and leave the dictionary unchanged. Every insertion uses Dictionary.Add, so
 * the outer dictionary must not already hold an ENG entry and each key may appear only once per
 * language, or an ArgumentException stops the fill partway. Keys are plain strings grouped by
 * prefix: TUT, FirstDeath, ACHI, CAMPAIGNCOMPLETED, PURCHASE, GUI and CLICK-TO.
 */
using System.Xml.XPath;

using System.Collections.Generic;
using System.Linq;

using static Localization;

/// <summary>
/// Holds no state of its own: every table goes into the dictionary the caller passes in, so the
/// caller owns the data and decides when it is filled.
/// </summary>
public static class TranslationFile
	{
	
		/// <summary>
		/// Registers the ENG table before filling it, then reads that same inner dictionary back so
		/// every later Add writes into the table the outer dictionary holds. A second call on the
		/// same outer dictionary throws at the first Add, before any English text is written.
		/// </summary>
		private static void FillEnglishTexts (Dictionary<Localization.LanguageEnum,Dictionary<string,string>> dictionary)
			{
			dictionary.Add(LanguageEnum.ENG, new Dictionary<string, string>());
			Dictionary<string,string> translationlist = dictionary[LanguageEnum.ENG];
			// Keys with a _PC or _TABLET suffix come in pairs that share a stem and differ only in
			// the input wording. For example, TUT-0101-3_PC says clicking where TUT-0101-3_TABLET
			// says tapping, so a new input-dependent message needs both halves.
			translationlist.Add("TUT-0101-1","Welcome to the tutorial.");
			translationlist.Add("TUT-0101-2","Your mission is to get your vampires safely in their crypt before dawn. The crypt is marked with a big red arrow.");
			translationlist.Add("TUT-0101-3_PC","Some tiles have colored borders. Rotate these by clicking them.");
			translationlist.Add("TUT-0101-3_TABLET","Some tiles have colored borders. Rotate these by tapping them.");
			
			translationlist.Add("TUT-0102-1","Beware the light! If it touches your vampires, they will die!");
			translationlist.Add("TUT-0102-2","Tiles with colored borders can be rotated even if vampires are walking on them. You can rotate the tiles as many times as you like. ");
			
			// A TUT key is a numbered stem followed by a running index after the last dash, and
			// several messages share one stem, as TUT-0101-1 to TUT-0101-3 do. Dictionary keeps no
			// dependable order, so any sequence among them has to come from that index.
			translationlist.Add("TUT-0103-1","If you do not have the gold and/or emerald awards after you have saved your vampires, you can complete optional goals to get them.");
			translationlist.Add("TUT-0103-2","Optional goals include: number of saved vampires, number of actions or moves taken in the level and completion time");
			
			// Vampires
			translationlist.Add("TUT-0105-1","A \"Red\" Vampire will always choose to turn LEFT at a crossroad.\nHint: He holds a flask on his left side.");
			// This text is the same as TUT-0106-2 under a different key. Add rejects only
			// duplicate keys, not duplicate values, so repeated wording is allowed as long as the
			// keys stay distinct.
			translationlist.Add("TUT-0105-2","You are doomed! Your poor vampire is going to be vaporized in the light!");
			
			translationlist.Add("TUT-0106-1","A \"Blue\" Vampire will always choose to turn RIGHT at a crossroad.\nHint: He holds a flask on his right side.");
			translationlist.Add("TUT-0106-2","You are doomed! Your poor vampire is going to be vaporized in the light!");
			
			translationlist.Add("TUT-0107-1_PC","To pan either hold down the left mouse button, use WASD or arrow keys. Use the scroll wheel or the page up/down keys to zoom in and out.");
			translationlist.Add( "TUT-0107-1_TABLET","Swipe your finger across the screen to pan. Use the \"spread/pinch\" move on the screen to zoom in and out.");
			
			// Spiders
			translationlist.Add("TUT-0201-1","Watch out! There is a gun trap which fires silver bullets! Never a good thing for vampires.");
			translationlist.Add("TUT-0201-2","Careful timing will help your vampires survive traps. The spider-net can be used to slow down any vampire.");
			translationlist.Add("TUT-0201-3_TABLET","Activate/deactivate the spider-net mode by tapping the spider net icon located at the bottom of the screen.");
			// Keyboard keys (N, Q, G, E, WASD, arrows, page up/down) are named here as literal
			// text, so these strings must be edited by hand if the input bindings change.
			translationlist.Add("TUT-0201-3_PC","Activate/deactivate the spider-net mode by clicking its icon located at the bottom of the screen. You can also use the \"N\" or \"Q\" key on your keyboard.");
			translationlist.Add("TUT-0201-4","Place the spider net on any tile where you want to slow down your vampires.");
			translationlist.Add("TUT-0201-5_PC","Warning! While in spider net mode, you cannot rotate tiles. So deactivate spider net mode by clicking the icon or your \"N\" or \"Q\" key.");
			translationlist.Add("TUT-0201-5_TABLET","Warning! While in spider net mode, you cannot rotate tiles. So deactivate spider net mode by tapping the icon.");

			
			// Grail	
			translationlist.Add("TUT-0202-1","In some levels you can pick up the grail for special awards. Simply have one of the vampires walk over it.");
			
			// Black vampire timing
			translationlist.Add("TUT-0206-1","Coming to crossroads, the black vampire chooses where to go RANDOMLY.");
			
			// Mirror
			translationlist.Add("TUT-0301-1","Spinning mirrors are dangerous as they reflect the light. Watch out for them and time your vampires walk to avoid the reflected light.");
			
			// Garlic 
			translationlist.Add("TUT-0306-1","Use the garlic mode to reverse your vampires. If they smell it, they turn around.");
			// This tablet text only refers back to the spider-net instructions, so it relies on
			// TUT-0201-3_TABLET being read earlier. The _PC variant names the icon and keys
			// directly instead.
			translationlist.Add("TUT-0306-2_TABLET","Garlic is operated the same way as spider net.");
			translationlist.Add("TUT-0306-2_PC","Garlic is activated/deactivated by clicking on the garlic icon or using the \"G\" or \"E\" key on your keyboard.");
			translationlist.Add("TUT-0306-3","Easy on the Garlic, it's strong stuff! If you dump it directly on the vampires they will die from the stench. And if you want to rotate tiles you must deactivate the garlic mode.");
			
			// Stake
			translationlist.Add("TUT-0401-1","Wooden stakes are not good for vampires. And mobile wooden stakes are a disaster.");
			
			// Queen
			translationlist.Add("TUT-0404-1","Vampire queens can destroy any traps in their sight.");
			translationlist.Add("TUT-0404-2","Never let your queen die or you fail the level!");
			translationlist.Add("TUT-0404-3","There are three vampire queens: Red, Blue, and Black. They follow the same movement rules as ordinary vampires.");
			
			// Mechanical maze
			translationlist.Add("TUT-0501-1","The mechanical maze nodes rotate periodically. Each node has its own unique rotation time.");
			translationlist.Add("TUT-0501-2","Some nodes continually rotate while the others rotate for a set number of times. ");
			
			// Presure plate
			translationlist.Add("TUT-0601-1","Presure plates can do many different things, so be careful when stepping on them.");
			translationlist.Add("TUT-0601-2","In this level they rotate the tiles. Once a vampire steps on a plate, it disappears.");
			
			// Sprawling landscape
			translationlist.Add("TUT-0602-1_TABLET","This is one huge level! Don't forget to slide your finger to pan.");
			translationlist.Add("TUT-0602-1_PC","This is one huge level! Don't forget to hold down mouse button or use WASD keys to pan.");
			
			// Mine
			translationlist.Add("TUT-0701-1","Beware of the garlic sapper! He drops anti-vampire garlic-powered mines.");
			
			// Destroyer queen
			translationlist.Add("TUT-0702-1","The Vampire queen can destroy any mines in her sight.");
			
			// Assassin
			translationlist.Add("TUT-0705-1","Watch out! The infamous assassins are on your track and getting closer. Avoid them at all costs or they'll shoot you with their silver bullet guns.");
			translationlist.Add("TUT-0705-2","Don't despair! You can destroy assassins if you sneak up on them before they see you.");
			
			// First death 
			translationlist.Add("FirstDeath01","You've failed the level but don't despair. If you are really stuck skip failed levels with the level skip button.");
			// FirstDeath keys use a word stem with a two-digit index instead of the TUT numbering,
			// and they have no input variants.
			translationlist.Add("FirstDeath02","In general you have up to five level skips. When your level skips are depleted, simply solve some of the skipped levels to get your level skips back.");
							
			// Achievements & statistics
			translationlist.Add("ACHI-Saved10-TITLE","Sleep well");
			translationlist.Add("ACHI-Saved10-BODY","Save 10 vampires.");
			translationlist.Add("ACHI-Saved50-TITLE","Casual hero");
			translationlist.Add("ACHI-Saved50-BODY","Save 50 vampires.");
			translationlist.Add("ACHI-Saved100-TITLE","Vampire saver");
			translationlist.Add("ACHI-Saved100-BODY","Save 100 vampires.");
			translationlist.Add("ACHI-Saved500-TITLE","Vampirologist");
			translationlist.Add("ACHI-Saved500-BODY","Save 500 vampires.");
			translationlist.Add("ACHI-Killed10-TITLE","Vampire decimation");
			translationlist.Add("ACHI-Killed10-BODY","Sacrifice 10 vampires.");
			translationlist.Add("ACHI-Killed50-TITLE","Vampire hunter");
			translationlist.Add("ACHI-Killed50-BODY","Sacrifice 50 vampires.");
			translationlist.Add("ACHI-Killed100-TITLE","Vampire slayer");
			translationlist.Add("ACHI-Killed100-BODY","Sacrifice 100 vampires.");
			translationlist.Add("ACHI-Killed500-TITLE","Vampirocide");
			translationlist.Add("ACHI-Killed500-BODY","Sacrifice 500 vampires.");
			translationlist.Add("ACHI-KilledByMirror-TITLE","Mirror of doom");
			translationlist.Add("ACHI-KilledByMirror-BODY","Vampire is killed by\nmirror.");
			translationlist.Add("ACHI-KilledByPike-TITLE","Born to be impaled");
			translationlist.Add("ACHI-KilledByPike-BODY","Vampire is killed by\nmobile stake.");
			translationlist.Add("ACHI-KilledByWeapon-TITLE","Silver bullet");
			translationlist.Add("ACHI-KilledByWeapon-BODY","Vampire is killed by gun.");
			translationlist.Add("ACHI-KilledByLight-TITLE","Switch off that light!");
			translationlist.Add("ACHI-KilledByLight-BODY","Vampire is killed by\nlight.");
			translationlist.Add("ACHI-KilledByMine-TITLE","Fragrant explosion");
			translationlist.Add("ACHI-KilledByMine-BODY","Vampire stepped on \na garlic mine.");			
			translationlist.Add("ACHI-FailDawnFirstTime-TITLE","Good morning, sunshine");
			translationlist.Add("ACHI-FailDawnFirstTime-BODY","Watch the sunrise.");
			translationlist.Add("ACHI-AvoidedWeapon-TITLE","Bullet time");
			translationlist.Add("ACHI-AvoidedWeapon-BODY","Safely avoid gunfire.");	
			translationlist.Add("ACHI-AvoidedMirror-TITLE","Smoke and mirrors");
			translationlist.Add("ACHI-AvoidedMirror-BODY","Safely avoid mirror.");				
			translationlist.Add("ACHI-AvoidedPike-TITLE","Pike rider");
			translationlist.Add("ACHI-AvoidedPike-BODY","Safely avoid mobile\nwooden stake.");			
			translationlist.Add("ACHI-FailInRowSameLevel5-TITLE","Bad luck");
			translationlist.Add("ACHI-FailInRowSameLevel5-BODY","Fail 5 times in the\nsame level.");			
			translationlist.Add("ACHI-FailInRowSameLevel10-TITLE","Mr. Clumsy");
			translationlist.Add("ACHI-FailInRowSameLevel10-BODY","Fail 10 times in the\nsame level.");			
			translationlist.Add("ACHI-MedalFirstGold-TITLE","Golden child");
			translationlist.Add("ACHI-MedalFirstGold-BODY","Obtain the first golden\nmedal.");				
			translationlist.Add("ACHI-MedalEntireBookGold-TITLE","Gold-stamped binding");
			translationlist.Add("ACHI-MedalEntireBookGold-BODY","Get golden medals for\nentire book.");				
			translationlist.Add("ACHI-Medal30GoldLevels-TITLE","For a fistful of gold");
			translationlist.Add("ACHI-Medal30GoldLevels-BODY","Obtain 30 golden medals.");				
			translationlist.Add("ACHI-MedalAllGold-TITLE","Heart of Gold");
			translationlist.Add("ACHI-MedalAllGold-BODY","Obtain all golden medals.");				
			translationlist.Add("ACHI-GrailFirst-TITLE","First blood");
			translationlist.Add("ACHI-GrailFirst-BODY","Pick up the first grail.");					
			translationlist.Add("ACHI-Grail15-TITLE","Grail seeker");
			translationlist.Add("ACHI-Grail15-BODY","Pick up 15 grails.");		
			translationlist.Add("ACHI-GrailInAllLevels-TITLE","Blood hound");
			translationlist.Add("ACHI-GrailInAllLevels-BODY","Obtain grail in all levels.");					
			translationlist.Add("ACHI-QueenAtHomeFirst-TITLE","Escort service");
			translationlist.Add("ACHI-QueenAtHomeFirst-BODY","Get a queen home for\nthe first time.");					
			translationlist.Add("ACHI-QueenDestroysWeapons10-TITLE","Royal intervention");
			translationlist.Add("ACHI-QueenDestroysWeapons10-BODY","Destroy 10 traps with\nthe queen.");					
			translationlist.Add("ACHI-QueenKilled-TITLE","Funeral Royale");
			translationlist.Add("ACHI-QueenKilled-BODY","You've let your\nqueen die.");	
			translationlist.Add("ACHI-VampireWellFall-TITLE","Farewell");
			translationlist.Add("ACHI-VampireWellFall-BODY","Fall down the well.");			
			translationlist.Add("ACHI-RotationMaster-TITLE","Rotation Master");
			translationlist.Add("ACHI-RotationMaster-BODY","100 clicks in a single\nlevel? Why?");			
			translationlist.Add("ACHI-KilledAssassin-TITLE","Green hat redemption");
			translationlist.Add("ACHI-KilledAssassin-BODY","Get rid of an assassin.");			
			// ACHI-DESCRIPTION and ACHI-SECRET are shared labels rather than texts for one
			// achievement, so they carry no -TITLE or -BODY suffix.
			translationlist.Add("ACHI-DESCRIPTION","Description:");
			translationlist.Add("ACHI-SECRET","You have to achieve\nthis without any help.");
			// The CAMPAIGNCOMPLETED keys are only the row labels of the campaign statistics; the
			// counts shown next to them are not stored here.
			translationlist.Add("CAMPAIGNCOMPLETED-label","Campaign statistics");
			translationlist.Add("CAMPAIGNCOMPLETED-saved","Saved vampires");
			translationlist.Add("CAMPAIGNCOMPLETED-killed","Killed vampires");
			translationlist.Add("CAMPAIGNCOMPLETED-weapons","Destroyed weapons and mines");
			translationlist.Add("CAMPAIGNCOMPLETED-achievements","Achievements");
			translationlist.Add("CAMPAIGNCOMPLETED-grails","Picked grails");
			
			
			// Other
			translationlist.Add("PURCHASE-FAILED","Internet connection is not available or In-App purchasing has been disabled");
			translationlist.Add("PURCHASE-PROCESSING","Processing request...");
			translationlist.Add("GUI-SHOW-TUTORIALS","Show tutorials");
			translationlist.Add("GUI-NEEDED-COUNTER","needed");
			translationlist.Add("GUI-SAVED-COUNTER","saved");
			// The singular and plural turn labels are separate keys and contain no count, so
			// whoever shows them picks the form and places the number.
			translationlist.Add("GUI-ONE-TURN-COUNTER","turn");
			translationlist.Add("GUI-MANY-TURNS-COUNTER","turns");
			translationlist.Add("GUI-SURRENDER-LEFT-COUNTER","left");
			// CLICK-TO keys mark the touch variant with _MOBILE instead of _TABLET, so the
			// tutorial suffix cannot be reused to build these keys.
			translationlist.Add("CLICK-TO-PLAY_MOBILE","Touch to play");
			translationlist.Add("CLICK-TO-PLAY_PC","Click to play");
			translationlist.Add("CLICK-TO-CONTINUE_MOBILE","Touch to continue");
			translationlist.Add("CLICK-TO-CONTINUE_PC","Click to continue");		
			}
		
		
		
		private static void FillCzechTexts (Dictionary<Localization.LanguageEnum,Dictionary<string,string>> dictionary)
			{
			}
	
		private static void FillGermanTexts (Dictionary<Localization.LanguageEnum,Dictionary<string,string>> dictionary)
			{
			}	
		
		
		
		/// <summary>
		/// Entry point for the tables: it fills English, then Czech, then German into the same
		/// dictionary. If an Add throws on a duplicate key, the dictionary keeps whatever was added
		/// up to that point and the remaining fillers are skipped.
		/// </summary>
		public static void FillTranslationData (Dictionary<Localization.LanguageEnum,Dictionary<string,string>> dictionary)
			{
			FillEnglishTexts(dictionary);
			FillCzechTexts(dictionary);
			FillGermanTexts(dictionary);	
			}
		}
