/*
 * Runs one maze level of a vampire-rescue game in Unity. It indexes the maze nodes and their
 * waypoints, frames the board with border pieces, and tracks vampires until each one reaches home
 * or dies, deciding success, failure or dawn on every frame in Update. Touch, mouse and key input
 * pans and zooms the camera inside bounds computed in Start, and turns taps into node rotations or
 * garlic and spider-net placement. One pause state, changed only through SetPause, controls
 * vampire movement, power-up buttons, tutorial windows and a level clock that leaves out paused
 * time. At the end a coroutine grades the run against silver and gold limits, updates the saved
 * level and profile, and waits while queued achievement pop-ups are shown one at a time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Implements IGameLogic. The getters near the end hand the node, waypoint, trap and vampire
/// collections to other scripts as the live objects held in these fields.
/// </summary>
public class GameInteractionScript : MonoBehaviour, IGameLogic {
	private GuiSettings guiSettings;
	
	/// <summary>
	/// Number of vampires that must reach home. Start replaces a value of 0 with the count of
	/// tagged vampires, so 0 means all of them.
	/// </summary>
	public int MinimumVampiresToSave = 1;
	/// <summary>
	/// Seconds of unpaused play before dawn. Update compares it with GetCurrentLevelTime and sounds
	/// the rooster when under 5 s are left. OnGUI divides by it to pick a sun icon.
	/// </summary>
	public float MaxlevelTime;
	public bool EnableGarlic = false;
	public bool EnableSpiderNet = false;
	
	/// <summary>
	/// A value of -1 in any of these limits means CalculateFinishedState skips that check. Time
	/// limits are compared in whole seconds, rotation limits are maximums and saved counts are
	/// minimums.
	/// </summary>
	public float SilverLevelTime = -1.0f;
	public float GoldLevelTime = -1.0f;
	public int SilverSavedVampires = -1;
	public int GoldSavedVampires = -1;
	public int SilverRotations = -1;
	public int GoldRotations = -1;
	/// <summary>
	/// When true, that medal also requires the grail to have been picked. Start stores whether
	/// either flag is set as the current level's HasGrail.
	/// </summary>
	public bool SilverGrail = false;
	public bool GoldGrail = false;
	
	/// <summary>
	/// Inspector-assigned assets and scene references. Awake overwrites several of its hidden
	/// texture fields with resources loaded by path.
	/// </summary>
	public InternalData internalData;
	
	/// <summary>
	/// At most one of the two modes is on at a time, because each toggle switches the other off
	/// before switching itself on. MazeNodeInteraction reads these flags to decide what a tap does.
	/// </summary>
	[HideInInspector]
	public bool IsGarlicMode;
	[HideInInspector]
	public bool IsSpiderNetMode;
	
	/// <summary>
	/// Vampires still in play. VampireHome and VampireDied remove entries, so Update reads an empty
	/// set together with vampireHomeCounter to decide the outcome.
	/// </summary>
	private HashSet<VampireScript> vampires = new HashSet<VampireScript>();
	/// <summary>
	/// Bounding box of the maze node positions, widened in Start. The extreme starting values let
	/// the first node set both ends. The box later clamps camera x and z, with minZ pushed further
	/// back.
	/// </summary>
	private float minX = float.MaxValue;
	private float maxX = float.MinValue;
	private float minZ = float.MaxValue;
	private float maxZ = float.MinValue;
	/// <summary>
	/// Highest camera y allowed, set in Start to the larger of the board's width and depth.
	/// maxZoomIn is the lowest y.
	/// </summary>
	private float maxZoomOut;
	private float maxZoomIn = 4.0f;
	/// <summary>
	/// For each maze node, its children named wp. The central map holds the child named centralWP,
	/// and its keys also serve as the node list that the power-up toggles scan.
	/// </summary>
	private Dictionary<Transform, UnityEngine.Transform[]> NodeWaypoints;
	private Dictionary<Transform, UnityEngine.Transform> NodeCentralWaypoints;
	private GameObject arrowInstance;
	/// <summary>
	/// Screen pixels per world unit for touch panning. Awake sets a starting value and TouchControl
	/// recomputes it on each gesture frame from the camera height.
	/// </summary>
	private float moveCoef;
	/// <summary>
	/// Pause bookkeeping for GetCurrentLevelTime: total paused seconds so far, the load-relative
	/// time the current pause began, and the game time frozen at that moment.
	/// </summary>
	private float cumulativePauseTime = 0.0f;
	private float timeOfPauseStart = 0.0f;
	private float gameTimeOfPauseStart = 0.0f;
	/// <summary>
	/// Cleared on the first resume, which starts the arrow animation over home and saves the camera
	/// position to the level.
	/// </summary>
	private bool unpauseFirstTime = true;
	
	/// <summary>
	/// Set once enough vampires are home while others still roam. It shows the toolbar button that
	/// ends the level early as a success.
	/// </summary>
	private bool allowEndlevel = false;
	private int vampireHomeCounter = 0;
	/// <summary>
	/// Guards EndLevel so the end sequence starts only once. It also stops Update from
	/// re-evaluating the outcome.
	/// </summary>
	private bool endLevelRunning = false;
	private bool dawnRunning = false;
	private int mazeNodesCount = 0;
	private ParticleRenderer daylightRenderer;
	private ParticleEmitter daylightEmitter;
	
	private bool grailPicked = false;
	private int rotations = 0;
	private Transform homeTransform = null;
	private bool queenDied = false;
	
	/// <summary>
	/// Marks the grail as taken. EndLevel records this on a successful run, and
	/// CalculateFinishedState uses it for medals that require the grail.
	/// </summary>
	public void SetPickedGrail() {
		grailPicked = true;
	}
	
	/// <summary>
	/// Runs before Start, so the GUI layout, localized strings, tutorial pages and loaded textures
	/// exist before the first SetPause and the first OnGUI.
	/// </summary>
	void Awake() {
		guiSettings = new GuiSettings(internalData.Font);
		
		// Starting pan scale of one twenty-fifth of the screen height: a 1000 px tall screen gives
		// 40.
		moveCoef = Screen.height / 25f;
		
		// The drag threshold scales from 5 px at a 768 px tall screen, with 5 as the floor. A 1536
		// px screen gives 10 and a 480 px screen gives 5.
		minDistanceToDrag = Screen.height / 768.0f * 5.0f;
		if (minDistanceToDrag < 5.0f) {
			minDistanceToDrag = 5.0f;
		}
		
		// Hide pike ways:
		GameObject[] pikeWaypoints = GameObject.FindGameObjectsWithTag("pikeWaypoint");
		foreach (GameObject pw in pikeWaypoints) {
			pw.GetComponent<MeshRenderer>().enabled = false;
		}
		
		// Trap objects are collected once here and handed out through GetTraps.
		traps = GameLogicCommon.GetObjectsWithTag("trap");
	
		// Without colour lights, the named light group is switched off and the world light falls
		// back to half-intensity white.
		if (!ProfileProvider.ColourLights) {
			GameObject maze_lights = GameObject.Find("Maze_lights");	
			if (maze_lights != null) {
				maze_lights.SetActiveRecursively(false);
			}
			internalData.WorldLight.intensity = 0.5f;
			internalData.WorldLight.color = Color.white;
		}
		
		// SFX volume defaults to 1 when no preference is stored. It scales every scene audio
		// source except the one named MusicJukebox, once at load, and is passed to every button
		// sound.
		sfxVolume = (PlayerPrefs.HasKey("SFXVolume") ? PlayerPrefs.GetFloat("SFXVolume") : 1f);
		
		Object[] sources = FindObjectsOfType(typeof(AudioSource));
		foreach(AudioSource a in sources){
			if (a.gameObject.name != "MusicJukebox") {
				a.volume = a.volume * sfxVolume;
			}
		}
		
		// Tutorial pages are keyed by scene name. A level with no entry leaves tutorialTextItems
		// null, which NextTutorialPage treats as having no pages.
		if (TutorialWindowTexts.Texts.ContainsKey(Application.loadedLevelName)) {
			tutorialTextItems = TutorialWindowTexts.Texts[Application.loadedLevelName];
		}
		if (TutorialWindowTexts.Texts.ContainsKey("FirstDeath")) {
			firstDeathTutorial = TutorialWindowTexts.Texts["FirstDeath"];
		}
		tutorialColliders = GameObject.FindGameObjectsWithTag("tutorial");
		
		// LevelInfo receives this instance. OnGUI reads its silver and gold strings and grail
		// flags in the medal window.
		levelInfo = new LevelInfo(this);
		
		
		// Localizable strings:
		showTutorialsText = Localization.ExpandString("GUI-SHOW-TUTORIALS", "Show tutorials");
		neededText = Localization.ExpandString("GUI-NEEDED-COUNTER", "needed");
		savedText = Localization.ExpandString("GUI-SAVED-COUNTER", "saved");
		oneTurnText = Localization.ExpandString("GUI-ONE-TURN-COUNTER", "turn");
		manyTurnsText = Localization.ExpandString("GUI-MANY-TURNS-COUNTER", "turns");
		leftText = Localization.ExpandString("GUI-SURRENDER-LEFT-COUNTER", "left");
		clickToPlayText = Localization.ExpandString("CLICK-TO-PLAY_MOBILE", "Touch to play");
		
		// Texture to mobile:
		internalData.TutorialWindowBackground = Resources.Load("Textures/GUI/tutorial_window") as Texture2D;
		internalData.MedalWindow = Resources.Load("Textures/GUI/medal_window") as Texture2D;
		
		internalData.spiderModeOn = Resources.Load("Textures/GUI/spider_on_mobile") as Texture2D;
		internalData.spiderModeOff = Resources.Load("Textures/GUI/spider_mobile") as Texture2D;
		internalData.garlicModeOn = Resources.Load("Textures/GUI/garlic_on_mobile") as Texture2D;
		internalData.garlicModeOff = Resources.Load("Textures/GUI/garlic_mobile") as Texture2D;
		
		if (EnableGarlic) {
			internalData.BtnResumeGarlicOverlay = Resources.Load("Textures/GUI/Play_ico_big_garlic") as Texture2D;
		}
		if (EnableSpiderNet) {
			// Screens at least GUIScale.BigWidth wide get the detailed spider overlay for the
			// resume button; narrower ones get the simple variant.
			if (Screen.width >= GUIScale.BigWidth) {
				internalData.BtnResumeSpiderOverlay = Resources.Load("Textures/GUI/Play_ico_big_web") as Texture2D;
			} else {
				internalData.BtnResumeSpiderOverlay = Resources.Load("Textures/GUI/Play_ico_big_web_simple") as Texture2D;
			}
		}
		
		// Pause particles start hidden. Only an in-game pause turns them on.
		SetCameraEffects(false);
	}
	
	/// <summary>
	/// Order matters here: nodes and bounds must exist before the camera limits, and vampires must
	/// be gathered before MinimumVampiresToSave is resolved and before SetPause freezes them.
	/// </summary>
	void Start () {
		cumulativePauseTime = 0f;
		vampireHomeCounter = 0;
		
		// Each emitter is advanced by three seconds in total, so its effect appears already
		// running when the level opens.
		Object[] particleEmitters = FindObjectsOfType(typeof(ParticleEmitter));
		foreach (ParticleEmitter emitter in particleEmitters) {
			emitter.Simulate(1.0f);
			emitter.Simulate(1.0f);
			emitter.Simulate(1.0f);
		}
		
		NodeCentralWaypoints = new Dictionary<Transform, UnityEngine.Transform>();
		NodeWaypoints = new Dictionary<Transform, UnityEngine.Transform[]>();
		
		GameObject[] MazeNodes = GameObject.FindGameObjectsWithTag("mazeComponent");
		// Every object tagged mazeComponent becomes a key in NodeWaypoints, with an empty array if
		// it has no wp children. A node without a centralWP child is absent from
		// NodeCentralWaypoints.
		foreach (GameObject g in MazeNodes) {
			Transform t = g.transform;
			List<Transform> wp = new List<Transform>();
			foreach (Transform child in t) {
				if (child.name == "wp") {
					wp.Add(child);
				} else if (child.name == "centralWP") {
					NodeCentralWaypoints[t] = child;
				}
			}
			NodeWaypoints[t] = wp.ToArray();
			mazeNodesCount++;
		
			Vector3 pos = g.transform.position;
			if (pos.x > maxX) 
				maxX = pos.x;
			if (pos.x < minX) 
				minX = pos.x;
			if (pos.z > maxZ) 
				maxZ = pos.z;
			if (pos.z < minZ) 
				minZ = pos.z;
		}
		
		// Example: nodes spanning x from 0 to 30 and z from 0 to 18 give a width of 30 and a
		// height of 18, so the camera may rise to y 30.
		float height = maxZ - minZ;
		float width = maxX - minX;
		
		maxZoomOut = width > height ? width : height;
		Quaternion rotation = Quaternion.Euler(new Vector3(0, 180, 0));
		// Border pieces are placed every 3 units, 3 units outside the node box. The +1 lets the
		// loop still reach maxX despite float step error. For x from 0 to 30 this places 11 pieces
		// on each long edge.
		for (float i = minX; i <= maxX + 1; i += 3) {
			Instantiate(internalData.BorderLine, new Vector3(i, 0, maxZ + 3), Quaternion.identity);
			Instantiate(internalData.BorderLine, new Vector3(i, 0, minZ - 3), rotation);
		}
		Quaternion rotationTop = Quaternion.Euler(new Vector3(0, 90, 0));
		Quaternion rotationBottom = Quaternion.Euler(new Vector3(0, 270, 0));
		for (float i = minZ; i <= maxZ + 1; i += 3) {
			Instantiate(internalData.BorderLine, new Vector3(maxX + 3, 0, i), rotationTop);
			Instantiate(internalData.BorderLine, new Vector3(minX - 3, 0, i), rotationBottom);
		}
		// One corner piece goes at each corner of the box, each rotated to match the edges that
		// meet there.
		Instantiate(internalData.BorderCorner, new Vector3(maxX + 3, 0, maxZ + 3), Quaternion.identity);
		Instantiate(internalData.BorderCorner, new Vector3(maxX + 3, 0, minZ - 3), rotationTop);
		Instantiate(internalData.BorderCorner, new Vector3(minX - 3, 0, minZ - 3), rotation);
		Instantiate(internalData.BorderCorner, new Vector3(minX - 3, 0, maxZ + 3), rotationBottom);
		
		// The camera may pull back 9 units beyond the nearest row, or further if its starting
		// position already lies further back, so the first clamp does not pull it forward.
		minZ = minZ - 9;
		if (Camera.main.transform.position.z < minZ) {
			minZ = Camera.main.transform.position.z ;
		}
		
		GameObject[] VampireInstances = GameObject.FindGameObjectsWithTag("vampire");
		vampires.Clear();
		foreach (GameObject g in VampireInstances) {
			VampireScript vs = g.GetComponent<VampireScript>();
			vampires.Add(vs);
		}
		// The scene must contain an object named Home. Its transform anchors the home particles
		// and the arrow.
		GameObject home = GameObject.Find("Home");
		homeTransform = home.transform;
		if (MinimumVampiresToSave == 0) {
			MinimumVampiresToSave = vampires.Count ;
		}
		arrowInstance = Instantiate(internalData.ArrowAboveHome, home.transform.position, Quaternion.Euler(0, 180, 0)) as GameObject;
		
		// Every level opens paused, with vampires frozen until the player presses play.
		SetPause(GameInteractionScript.PauseType.GameStartPause);
		
		GameObject dlight = GameObject.FindGameObjectWithTag("daylight") ;
		daylightRenderer = dlight.GetComponent<ParticleRenderer>() ;
		daylightEmitter = dlight.GetComponent<ParticleEmitter>() ;
		
		Level currentLevel = ProfileProvider.CurrentLevel;
		// Tutorial triggers follow the level's ShowTutorials flag. With no triggers or no current
		// level they keep their scene state.
		if (tutorialColliders == null || tutorialColliders.Length == 0 || currentLevel == null) {
		} else {
			foreach (GameObject tutorial in tutorialColliders) {
				tutorial.collider.enabled = currentLevel.ShowTutorials;
			}
		}
		if (currentLevel != null) {
			currentLevel.HasGrail = SilverGrail || GoldGrail ;
		}
		// A zero vector means no camera position has been saved yet. Otherwise the camera returns
		// to where it stood on the first resume of an earlier attempt.
		if (currentLevel != null && currentLevel.CameraPosition.sqrMagnitude != 0f) {
			Camera.main.transform.position = currentLevel.CameraPosition;
		}
	}
	
	/// <summary>
	/// After 3 s the arrow climbs in 50 steps of 0.25, 12.5 units in total, waiting at least 0.01 s
	/// per step, and is then destroyed.
	/// </summary>
	private IEnumerator ArrowCoroutine() {
		yield return new WaitForSeconds(3);
		Vector3 shift = new Vector3(0, 0.25f, 0);
		for (int i = 0; i < 50; i++) {
			arrowInstance.transform.position += shift;
			yield return new WaitForSeconds(0.01f);
		}
		DestroyObject(arrowInstance);
	}
	
	/// <summary>
	/// Power-up buttons show only for the power-ups the level enables.
	/// </summary>
	private void SetPowerupsVisibility(bool newValue) {
		btnGarlicVisible = newValue && EnableGarlic;
		btnSpiderNetVisible = newValue && EnableSpiderNet;
	}
	private void SetCameraEffects(bool newValue) {
		internalData.PauseParticle.SetActiveRecursively(newValue);
	}
	private void SetVampiresMovement(bool newValue) {
		foreach (VampireScript vs in vampires) {
			vs.SetMovementEnabled(newValue);
		}
	}
	
	/// <summary>
	/// While paused, the clock returns the game time frozen at the start of the pause. Otherwise it
	/// returns time since load minus all completed pauses, so paused seconds never count against
	/// the limits.
	/// </summary>
	public float GetCurrentLevelTime() {
		if (currentPauseType != PauseType.None) {
			return gameTimeOfPauseStart;
		}
		
		float gameTime = Time.timeSinceLevelLoad - cumulativePauseTime ;
		return gameTime ;
	}
	
	/// <summary>
	/// Only None lets vampires move and the clock run. Each other value names why play is stopped
	/// and selects what OnGUI draws.
	/// </summary>
	public enum PauseType {
		None,
		InGamePause,
		GameStartPause,
		TutorialPause,
		DeathTutorialPause,
		EndLevelPause
	}
	
	public void SetPause(PauseType pauseType) {
		// These two flags mark a move out of play or back into it. Switching between two kinds of
		// pause moves neither timer, so the earlier start of that pause is kept.
		bool newPauseTypeIsNone = (currentPauseType != PauseType.None && pauseType == PauseType.None);
		bool currentPauseTypeIsNone = (currentPauseType == PauseType.None && pauseType != PauseType.None);
		
		currentPauseType = pauseType;
		
		// The clock is settled before the switch: a tutorial with no page to show resumes play
		// from inside it, and that nested call must find this pause's start already taken.
		// Example: the level loads at 0, play pauses at 10 s and resumes at 25 s.
		// cumulativePauseTime grows by 15, so at 30 s GetCurrentLevelTime reports 15.
		float tNow = Time.timeSinceLevelLoad ;
		if (newPauseTypeIsNone) {
			float pauseLength = tNow - timeOfPauseStart;
			cumulativePauseTime += pauseLength;
		} else if (currentPauseTypeIsNone) {
			gameTimeOfPauseStart = tNow - cumulativePauseTime ;
			timeOfPauseStart = tNow; 
		}
		
		switch (pauseType) {
			case PauseType.None :
				SetCameraEffects(false);
				tutorialVisible = false;
				SetPowerupsVisibility(true);
				SetVampiresMovement(true);
				SetMedalIcon(false);
				
				// Runs only on the first resume of the level.
				if (unpauseFirstTime) {
					unpauseFirstTime = false;
					StartCoroutine(ArrowCoroutine());
					
					Level cl = ProfileProvider.CurrentLevel;
					if (cl != null) {
						cl.CameraPosition = Camera.main.transform.position ;
					}
				}
				break;
			case PauseType.InGamePause :
				SetCameraEffects(true);
				SetMedalIcon(false);
				SetPowerupsVisibility(false);
				SetVampiresMovement(false);
				break;
			case PauseType.GameStartPause :
				SetMedalIcon(false);
				SetVampiresMovement(false);
				SetPowerupsVisibility(false);
				break;
			// StepInTutorial may call SetPause(None) at once when no page remains, so after this
			// case currentPauseType can already be None.
			case PauseType.TutorialPause:
				SetMedalIcon(false);
				tutorialVisible = true;
				SetPowerupsVisibility(true);
				SetVampiresMovement(false);
				StepInTutorial();
				break;
			case PauseType.DeathTutorialPause:
				SetMedalIcon(false);
				tutorialVisible = true;
				SetPowerupsVisibility(true);
				SetVampiresMovement(false);
				// The first-death pages are shown through the same window and Next button as level
				// tutorials.
				StepInDeathTutorial();
				break;
			case PauseType.EndLevelPause :
				SetCameraEffects(false);
				SetMedalIcon(false);
				SetPowerupsVisibility(false);
				SetVampiresMovement(false);
				break;
			default :
				break;
		}
	}
	
	public bool IsPause() {
		return (currentPauseType != PauseType.None);
	}
	
	/// <summary>
	/// Achievements are queued so they display one at a time. Update starts one display coroutine
	/// whenever none is showing.
	/// </summary>
	private Queue<AchievementNames> achievementsQueue = new Queue<AchievementNames>();
	
	public void DisplayAchievement(AchievementNames achievement) {
		achievementsQueue.Enqueue(achievement);
	}
	
	/// <summary>
	/// Counts the vampire as home, plays the home sound and a particle burst that is destroyed
	/// after 5 s, and increases the profile's total. Thresholds are tested in an else-if chain from
	/// 10 upward, so one call grants at most one saved-count achievement.
	/// </summary>
	public void VampireHome(VampireScript vamp) {
		vampires.Remove(vamp);
		vampireHomeCounter += 1;
		internalData.CommonAudioSource.PlayOneShot(internalData.HomeSound);
		Object GO = Instantiate(internalData.HomeParticle, homeTransform.position, homeTransform.rotation);
		Destroy(GO, 5);
		
		Profile profile = ProfileProvider.CurrentProfile();
		profile.TotalSavedVampires++;
		int saved = profile.TotalSavedVampires;
		
		if (vamp.IsQueen && !profile.Achievements.IsAchieved(AchievementNames.QueenAtHomeFirst)) {
			profile.Achievements.SetAchievement(AchievementNames.QueenAtHomeFirst);
			DisplayAchievement(AchievementNames.QueenAtHomeFirst);
		}
		if (saved >= 10 && !profile.Achievements.IsAchieved(AchievementNames.Saved10)) {
			profile.Achievements.SetAchievement(AchievementNames.Saved10);
			DisplayAchievement(AchievementNames.Saved10);
		} else if (saved >= 50 && !profile.Achievements.IsAchieved(AchievementNames.Saved50)) {
			profile.Achievements.SetAchievement(AchievementNames.Saved50);
			DisplayAchievement(AchievementNames.Saved50);
		} else if (saved >= 100 && !profile.Achievements.IsAchieved(AchievementNames.Saved100)) {
			profile.Achievements.SetAchievement(AchievementNames.Saved100);
			DisplayAchievement(AchievementNames.Saved100);
		} else if (saved >= 500 && !profile.Achievements.IsAchieved(AchievementNames.Saved500)) {
			profile.Achievements.SetAchievement(AchievementNames.Saved500);
			DisplayAchievement(AchievementNames.Saved500);
		}
	}
	
	/// <summary>
	/// Removes the vampire. If it was the queen, the next unpaused Update ends the level as failed,
	/// whatever else holds. Kill-count achievements follow the same single-grant chain as in
	/// VampireHome.
	/// </summary>
	public void VampireDied(VampireScript vamp) {
		vampires.Remove(vamp);
		
		Profile profile = ProfileProvider.CurrentProfile();
		profile.TotalKilledVampires++;
		int killed = profile.TotalKilledVampires;
		
		if (vamp.IsQueen) {
			queenDied = true;
			if (!profile.Achievements.IsAchieved(AchievementNames.QueenKilled)) {
				profile.Achievements.SetAchievement(AchievementNames.QueenKilled);
				DisplayAchievement(AchievementNames.QueenKilled);
			}
		}
		
		if (killed >= 10 && !profile.Achievements.IsAchieved(AchievementNames.Killed10)) {
			profile.Achievements.SetAchievement(AchievementNames.Killed10);
			DisplayAchievement(AchievementNames.Killed10);
		} else if (killed >= 50 && !profile.Achievements.IsAchieved(AchievementNames.Killed50)) {
			profile.Achievements.SetAchievement(AchievementNames.Killed50);
			DisplayAchievement(AchievementNames.Killed50);
		} else if (killed >= 100 && !profile.Achievements.IsAchieved(AchievementNames.Killed100)) {
			profile.Achievements.SetAchievement(AchievementNames.Killed100);
			DisplayAchievement(AchievementNames.Killed100);
		} else if (killed >= 500 && !profile.Achievements.IsAchieved(AchievementNames.Killed500)) {
			profile.Achievements.SetAchievement(AchievementNames.Killed500);
			DisplayAchievement(AchievementNames.Killed500);
		}
	}
	
	/// <summary>
	/// Clamps an absolute camera position to the board box in x and z and to the zoom range in y.
	/// Touch control uses it because it computes positions from the gesture start. During an
	/// in-game pause it does nothing.
	/// </summary>
	void SetPosition(Vector3 newPos) {
		if (currentPauseType == PauseType.InGamePause) {
			return;
		}
		if (newPos.x > maxX) {
			newPos.x = maxX;
		}
		if (newPos.y > maxZoomOut) {
			newPos.y = maxZoomOut;
		}
		if (newPos.z > maxZ) {
			newPos.z = maxZ;
		}
		if (newPos.x < minX) {
			newPos.x = minX;
		}
		if (newPos.y < maxZoomIn) {
			newPos.y = maxZoomIn;
		}
		if (newPos.z < minZ) {
			newPos.z = minZ;
		}
		Camera.main.transform.position = newPos;
	}
	
	/// <summary>
	/// Relative counterpart for mouse and keys. It drops a shift that pushes further into a zoom
	/// limit the camera already sits on exactly, then clamps the rest like SetPosition.
	/// </summary>
	void Move(Vector3 shift) {
		if (currentPauseType == PauseType.InGamePause) {
			return;
		}
		// When the camera is exactly at the lowest height, a downward shift is dropped whole, and
		// likewise an upward shift at the highest height. The x and z parts of that scroll step
		// therefore do not slide the camera along the ray.
		if (Camera.main.transform.position.y == maxZoomIn && shift.y < 0) {
			return;
		} else if (Camera.main.transform.position.y == maxZoomOut && shift.y > 0) {
			return;
		}
		
		Vector3 newPos = Camera.main.transform.position + shift;
		if (newPos.x > maxX) {
			newPos.x = maxX;
		}
		if (newPos.y > maxZoomOut) {
			newPos.y = maxZoomOut;
		}
		if (newPos.z > maxZ) {
			newPos.z = maxZ;
		}
		if (newPos.x < minX) {
			newPos.x = minX;
		}
		if (newPos.y < maxZoomIn) {
			newPos.y = maxZoomIn;
		}
		if (newPos.z < minZ) {
			newPos.z = minZ;
		}
		Camera.main.transform.position = newPos;
	}
	
	/// <summary>
	/// Last node given a net or garlic. It is passed to GameLogicCommon on each placement and
	/// replaced by the value that call returns.
	/// </summary>
	private MazeNodeScript currentSpiderNet;
	private MazeNodeScript currentGarlic;
	
	// NodeInteraction
	void SpiderNet(RaycastHit hit) {
		Transform mazeNodeTransform = hit.transform.parent;
		if (mazeNodeTransform.GetComponent<MazeNodeScript>().SpiderNetPrefab == null) {
			return;
		}
		IncRotationCounter();
		
		GameObject counter = Instantiate(internalData.RotationCounter, mazeNodeTransform.position, Quaternion.identity) as GameObject;
		counter.GetComponentInChildren<TextMesh>().text = rotations.ToString();
		Destroy(counter, 0.6f);
		
		currentSpiderNet = GameLogicCommon.SpiderNet(mazeNodeTransform, vampires, currentSpiderNet, internalData.TilesAudioSource, internalData.SpidersAudioClip);
	}
	
	// NodeInteraction
	void Garlic(RaycastHit hit) {
		Transform mazeNodeTransform = hit.transform.parent;
		if (mazeNodeTransform.GetComponent<MazeNodeScript>().GarlicPrefab == null) {
			return;
		}
		IncRotationCounter();
		
		GameObject counter = Instantiate(internalData.RotationCounter, mazeNodeTransform.position, Quaternion.identity) as GameObject;
		counter.GetComponentInChildren<TextMesh>().text = rotations.ToString();
		Destroy(counter, 0.6f);
		
		currentGarlic = GameLogicCommon.Garlic(mazeNodeTransform, vampires, currentGarlic, internalData.TilesAudioSource, internalData.GarlicAudioClip);
	}

	AudioClip GetRandomTileSound() {
		int soundsCount = internalData.TilesAudioClips.Length;
		int idx = Random.Range(0, soundsCount - 1);
		return internalData.TilesAudioClips[idx];
	}
	
	/// <summary>
	/// Public entry point that does not increment rotations itself. The counter label is null for
	/// auto-rotating or non-rotatable nodes, and the tile clips are null when the node asks for no
	/// sound.
	/// </summary>
	public void RotateNode(Transform mazeNodeTransform) {
		MazeNodeScript nodeScript = mazeNodeTransform.GetComponent<MazeNodeScript>();
		string counterText = (nodeScript.AutoRotate != 0 || !nodeScript.NodeIsRotateable) ? null : rotations.ToString();
		AudioClip[] newTilesClips = nodeScript.PlayRotationSound ? internalData.TilesAudioClips : null;
		
		
		GameLogicCommon.RotateNode(
			mazeNodeTransform,
			internalData.TilesAudioSource,
			newTilesClips,
			internalData.MazeNodeRotationParticleEffect,
			internalData.NodeRotationAnimationObject,
			internalData.RotationCounter,
			counterText,
			vampires);
	}
	// MazeNodeInteraction
	void RotateNode(RaycastHit hit) {
		Transform mazeNodeTransform = hit.transform.parent;
		MazeNodeScript mscript = mazeNodeTransform.GetComponent<MazeNodeScript>();
		if (!mscript.NodeIsRotateable) {
			return;
		}
		
		IncRotationCounter();
		
		RotateNode(mazeNodeTransform);
	}

	/// <summary>
	/// Every counted action, including garlic and nets, advances the same counter that the medal
	/// limits check. Reaching 100 grants RotationMaster once.
	/// </summary>
	void IncRotationCounter() {
		rotations ++;
		
		Profile profile = ProfileProvider.CurrentProfile();
		Achievements achievements = profile.Achievements;
		if (!achievements.IsAchieved(AchievementNames.RotationMaster) && rotations >= 100) {
			achievements.SetAchievement(AchievementNames.RotationMaster);
			DisplayAchievement(AchievementNames.RotationMaster);
		}
	}
	
	// MouseControl
	void MazeNodeInteraction(Vector3 mousePos) {
		Ray r = Camera.main.ScreenPointToRay(mousePos);
		RaycastHit hit = new RaycastHit();
		if (Physics.Raycast(r, out hit, 500, internalData.interactionLayerMask.value)) {
			float currTime = Time.time;
			float timeDelta = currTime - guiInteractionTime;
			
			if (IsSpiderNetMode && timeDelta > 0.1f) {
				SpiderNet(hit);
			} else if (IsGarlicMode && timeDelta > 0.1f) {
				Garlic(hit);
			} else if (timeDelta > 0.1f) {
				RotateNode(hit);
			}
		}
	}
	
	/// <summary>
	/// Brightens the world light over 50 steps of 0.05 s, about 2.5 s, moving intensity toward
	/// DayLightIntesity and colour toward a warm tint. dayStarted becomes true after step 19, so
	/// once the loop finishes every remaining vampire dies.
	/// </summary>
	private IEnumerator Dawn() {
		daylightEmitter.enabled = true ;
		daylightEmitter.ClearParticles() ;
		daylightRenderer.enabled = true ;
		float startIntensity = internalData.WorldLight.intensity ;
		Color startColor = internalData.WorldLight.color ;
		bool dayStarted = false ;
		
		Color endGlowColor = new Color(0.16470589f, 0.16078432f, 0.07058824f) ;
		Color endColor = new Color(1f, 0.8352941f, 0.5764706f) ;
		for (int i = 0; i < 50; i ++) {
			// Example: start 0.5, target 1.5 and step 10 give 0.5 + 1.0 / 50 * 10 = 0.7. The loop
			// stops at step 49, so the assignments after it set the exact end values.
			float currentIntensity = startIntensity + (internalData.DayLightIntesity - startIntensity) / 50f * i ;
			internalData.WorldLight.intensity = currentIntensity ;
			internalData.WorldLight.color = Color.Lerp(startColor, endColor, i / 50f) ;
			yield return new WaitForSeconds(0.05f);
			if (i == 19) {
				dayStarted = true ;
			}
		}
		internalData.WorldLight.intensity = internalData.DayLightIntesity ;
		internalData.WorldLight.color = endColor ;
		
		
		if (dayStarted) {
			Achievements achievements = ProfileProvider.CurrentProfile().Achievements;
			if (!achievements.IsAchieved(AchievementNames.FailDawnFirstTime)) {
				achievements.SetAchievement(AchievementNames.FailDawnFirstTime);
				DisplayAchievement(AchievementNames.FailDawnFirstTime);
			}
			// Dawn!
			HashSet<VampireScript> vampiresCopy = new HashSet<VampireScript>(vampires);
			foreach (VampireScript vamp in vampiresCopy) {
				yield return new WaitForSeconds(Random.Range(0.05f, 0.1f));
				vamp.DieInPain();
			}
			StopCoroutine("Dawn");
		}
		
	}
	
	// MAIN LEVEL CALC
	private void EndLevel(bool success) {
		if (!endLevelRunning) {
			Level cLevel = ProfileProvider.CurrentLevel;
			Profile cProfile = ProfileProvider.CurrentProfile();
			
			if (success && cLevel != null) {
				cLevel.ShowTutorials = false;
				if (grailPicked) {
					cLevel.GrailPicked = true;
					string sceneName = cLevel.SceneName;
					if (!cProfile.PickedGrailLevels.Contains(sceneName)) {
						cProfile.PickedGrailLevels.Add(sceneName);
					}
				} else {
					cLevel.GrailPicked = false;
				}
			}

			if (!success) {
				cProfile.TotalFailedLevels++;
			}
			endLevelRunning = true;
			SetPause(PauseType.EndLevelPause);
			StartCoroutine(EndLevelCoroutine(success));
		}
	}
	
	// MAIN LEVEL CALC
	private IEnumerator EndLevelCoroutine(bool success) {
		if (!success && ProfileProvider.CurrentProfile().TotalFailedLevels == 1) {
			SetPause(PauseType.DeathTutorialPause);
			while (currentPauseType != PauseType.None) {
				yield return new WaitForSeconds(0.1f);
			}
			SetPause(PauseType.EndLevelPause);
		}
		
		endLevelRunning = true;
		// The tutorial's paused time is subtracted on resume, so the graded game time stays within
		// the 0.1 s polling gap of the moment the level ended.
		LevelState finishedState = CalculateFinishedState(success);
		
		Level cLevel = ProfileProvider.CurrentLevel;
		Profile cProfile = ProfileProvider.CurrentProfile();
		if (cLevel != null) {
			if (success) {
				// LevelState is compared by enum order, so a replay never lowers a stored result.
				// The flag on ProfileProvider records that the state changed.
				if (cLevel.LevelState < finishedState) {
					ProfileProvider.CurrentLevelStateChanged = true;
					cLevel.LevelState = finishedState;
				}
			} else {
				// Only the exact counts 5 and 10 grant their achievements.
				ProfileProvider.CurrentLevelFails++;
				if (ProfileProvider.CurrentLevelFails == 5 &&
					!cProfile.Achievements.IsAchieved(AchievementNames.FailInRowSameLevel5)) {
					cProfile.Achievements.SetAchievement(AchievementNames.FailInRowSameLevel5);
					DisplayAchievement(AchievementNames.FailInRowSameLevel5);
				} else if (ProfileProvider.CurrentLevelFails == 10 &&
					!cProfile.Achievements.IsAchieved(AchievementNames.FailInRowSameLevel10)) {
					cProfile.Achievements.SetAchievement(AchievementNames.FailInRowSameLevel10);
					DisplayAchievement(AchievementNames.FailInRowSameLevel10);
				}
			}
		}
		
		SuccessOrFailBanner(finishedState);
		yield return new WaitForSeconds(0.5f);
		if (success) {
			internalData.CommonAudioSource.PlayOneShot(internalData.SuccessSound);
		} else {
			internalData.CommonAudioSource.PlayOneShot(internalData.FailSound);
		}

		yield return new WaitForSeconds(0.5f);
		
		// These flags swap the toolbar for the result buttons in OnGUI.
		if (!success) {
			showRestartAndSurrenderIcons = true;
		} else {
			showRestartAndNextLevelIcons = true;
		}
		
		if (finishedState == LevelState.Gold) {
			internalData.CommonAudioSource.PlayOneShot(internalData.GoldMedalSound);
			yield return new WaitForSeconds(1.0f);
		} else if (finishedState == LevelState.Silver) {
			internalData.CommonAudioSource.PlayOneShot(internalData.SilverMedalSound);
			yield return new WaitForSeconds(1.0f);
		}
		
		yield return new WaitForSeconds(1.0f);
		
		// The coroutine stays alive while an achievement is queued or showing.
		while (achievementsQueue.Count > 0 || displayingAchievement) {
			yield return new WaitForSeconds(0.5f);
		}
	}
	
	// MAIN LEVEL CALC
	private LevelState CalculateFinishedState(bool succes) {
		if (!succes) {
			return LevelState.NotFinished;
		}
		
		bool calculatedAsGold = true;
		// Both sides are truncated to whole seconds, so 60.9 s still meets a 60 s limit.
		calculatedAsGold = calculatedAsGold && (GoldLevelTime == -1 || (int)GetCurrentLevelTime() <= (int)GoldLevelTime);
		calculatedAsGold = calculatedAsGold && (GoldRotations == -1 || rotations <= GoldRotations);
		calculatedAsGold = calculatedAsGold && (GoldSavedVampires == -1 || vampireHomeCounter >= GoldSavedVampires);
		calculatedAsGold = calculatedAsGold && (!GoldGrail || grailPicked);
		
		if (calculatedAsGold) {
			return LevelState.Gold;
		}
		
		bool calculatedAsSilver = true;
		
		calculatedAsSilver = calculatedAsSilver && (SilverLevelTime == -1 || (int)GetCurrentLevelTime() <= (int)SilverLevelTime);
		calculatedAsSilver = calculatedAsSilver && (SilverRotations == -1 || rotations <= SilverRotations);
		calculatedAsSilver = calculatedAsSilver && (SilverSavedVampires == -1 || vampireHomeCounter >= SilverSavedVampires);
		calculatedAsSilver = calculatedAsSilver && (!SilverGrail || grailPicked);
		
		if (calculatedAsSilver) {
			return LevelState.Silver;
		}
		
		return LevelState.Finished;
	}
	
	private bool showRestartAndSurrenderIcons = false;
	private bool showRestartAndNextLevelIcons = false;
	
	// MAIN LEVEL CALC
	private void SuccessOrFailBanner(LevelState state) {
		GameObject banner = (state == LevelState.NotFinished) ? internalData.FailBannerObject : internalData.SuccessBannerObject;
		GameObject gBanner = Instantiate(banner) as GameObject;
		gBanner.transform.parent = Camera.main.transform;
		gBanner.transform.localPosition = new Vector3(0, 0, 0.4098822f);
		gBanner.transform.localRotation = Quaternion.Euler(0, 180, 180);
		
		if (state == LevelState.Gold || state == LevelState.Silver) {
			GameObject medal = (state == LevelState.Gold) ? internalData.GoldMedalObject : internalData.SilverMedalObject;
			GameObject gMedal = Instantiate(medal) as GameObject;
			gMedal.transform.parent = Camera.main.transform;
			gMedal.transform.localPosition = new Vector3(0.1381165f, -0.118054f, 0.3051043f);
			gMedal.transform.localRotation = Quaternion.Euler(0, 180, 180);
		}
	}
	
	private bool displayingAchievement = false;
	private bool roosterPlayed = false ;
	private bool medalIconVisible = false;
	
	// MAIN LEVEL CALC
	private IEnumerator DisplayAchievementCoroutine(AchievementNames achievementName) {
		Achievement achievement = ProfileProvider.CurrentProfile().Achievements.GetAchievement(achievementName);
		if (achievement != null) {
			GameObject displayer = internalData.AchievementDisplayer;

			if (achievement.Type == AchievementType.Positive) {
				internalData.CommonAudioSource.PlayOneShot(internalData.PositiveAchievementSound);
			} else {
				internalData.CommonAudioSource.PlayOneShot(internalData.NegativeAchievementSound);
			}
			
			
			GUITexture image = displayer.GetComponentInChildren<GUITexture>();
			string imagePath = "Textures/GUI/Achievements/" + achievement.Image;
			image.texture = Resources.Load(imagePath) as Texture2D;
			image.enabled = true;
			image.animation.Play();
			
			GUIText guiText = displayer.GetComponentInChildren<GUIText>();
			guiText.material.color = new Color(1, 1, 1, 0);
			// When no localization is found, the text falls back to the key followed by not found.
			guiText.text = Localization.ExpandString(achievement.Name, achievement.Name + "not found");
			guiText.enabled = true;
			for (int i = 0; i < 20; i ++) {
				guiText.material.color = new Color(1, 1, 1, i / 20.0f);
				yield return new WaitForSeconds(0.05f);
			}
			guiText.material.color = new Color(1, 1, 1, 1);
			yield return new WaitForSeconds(1);
			for (int i = 0; i < 5; i ++) {
				guiText.material.color = new Color(1, 1, 1, 1 - i / 5.0f);
				yield return new WaitForSeconds(0.05f);
			}
			
			guiText.enabled = false;
			image.enabled = false;
		}
		displayingAchievement = false;
	}
	
	public void SetMedalIcon(bool visible) {
		medalIconVisible = visible;
	}
	
	/// <summary>
	/// Losing focus during play opens the in-game pause. The 0.1 s guard ignores focus events right
	/// at scene start.
	/// </summary>
	void OnApplicationFocus(bool focus) {
		if (!focus && currentPauseType == PauseType.None && Time.timeSinceLevelLoad > 0.1) {
            SetPause(PauseType.InGamePause);
        }
    }
	
	// GUI:
	void OnGUI() {
		GUI.matrix = guiSettings.mat;
		float w = guiSettings.w;
		float h = guiSettings.h;
		
		if (currentPauseType == PauseType.InGamePause) {
			GUI.DrawTexture(new Rect(0, 0, w, h), internalData.PauseOverlay);
		}
		
		Texture2D coffinIcon = internalData.CoffinIcon;
		GUI.DrawTexture(guiSettings.vampCounterIcon, coffinIcon);
		// Example label: 3 needed / 1 saved.
		string neededVamps = MinimumVampiresToSave + " " + neededText + " / " + vampireHomeCounter + " " + savedText;
		GUI.Label(guiSettings.vampCounterText, neededVamps, guiSettings.whiteText);
		
		Texture2D rotationCounterIcon = internalData.RotationCounterIcon;
		GUI.DrawTexture(guiSettings.rotationCounterIcon, rotationCounterIcon);
		string turns = rotations + " " + (rotations == 1 ? oneTurnText : manyTurnsText) ;
		GUI.Label(guiSettings.rotationCounterText, turns, guiSettings.whiteText);
		
		
		// The timer shows minutes and two-digit seconds, so 125 s reads 2:05.
		int currLevelTimeVal = (int)GetCurrentLevelTime();
		int minutes = currLevelTimeVal / 60;
		int seconds = currLevelTimeVal % 60;
		GUI.Label(guiSettings.timeText, minutes + ":" + seconds.ToString("00"), guiSettings.yellowText);
		
		// The fraction is held below 1 so the index stays inside SunIcons. With 8 icons and 45 of
		// 60 s passed, 0.75 gives index 6; overtime uses 0.99, which gives index 7.
		float passedPart = currLevelTimeVal / MaxlevelTime;
		if (passedPart < 0) {
			passedPart = 0;
		}
		if (passedPart >= 1) {
			passedPart = 0.99f;
		}

		int index = (int)(passedPart * internalData.SunIcons.Length);
		GUI.DrawTexture(guiSettings.sunIcon, internalData.SunIcons[index]);
		
		// Power-up buttons are hidden once the failure buttons appear.
		if (btnGarlicVisible && !showRestartAndSurrenderIcons) {
			Texture2D garlicIcon = IsGarlicMode ? internalData.garlicModeOn : internalData.garlicModeOff;
			if (GUI.Button(guiSettings.garlicIcon, garlicIcon, GUIStyle.none)) {
				guiInteractionTime = Time.time;
				ToggleGarlicMode();
			}
		}
		
		if (btnSpiderNetVisible && !showRestartAndSurrenderIcons) {
			Texture2D spiderNetIcon = IsSpiderNetMode ? internalData.spiderModeOn : internalData.spiderModeOff;
			if (GUI.Button(guiSettings.spiderIcon, spiderNetIcon, GUIStyle.none)) {
				guiInteractionTime = Time.time;
				ToggleSpiderNetMode();
			}
		}
		
		// The toolbar shows during play and during the end pause until the result buttons appear.
		// The end-level and pause buttons are left out once the end pause is active.
		if (currentPauseType == PauseType.None || currentPauseType == PauseType.EndLevelPause) {
			if (!showRestartAndSurrenderIcons && !showRestartAndNextLevelIcons) {
				if (allowEndlevel && currentPauseType != PauseType.EndLevelPause) {
					Texture2D tex = internalData.EndLevelIcon;
					if (GUI.Button(guiSettings.endLevelToolbar, tex, GUIStyle.none)) {
						AudioSource.PlayClipAtPoint(internalData.ButtonSound,Vector3.zero, sfxVolume);
						guiInteractionTime = Time.time;
						EndLevel(true);
					}
				}
				
				Texture2D restartBtn = internalData.BtnRestart;
				if (GUI.Button(guiSettings.restartToolbar, restartBtn, GUIStyle.none)) {
					guiInteractionTime = Time.time;
					StartCoroutine(GameLogicCommon.RestartScene(internalData.ButtonSound, sfxVolume));
				}
				
				if (currentPauseType != PauseType.EndLevelPause) {
					Texture2D pauseBtn = internalData.BtnPause;
					if (GUI.Button(guiSettings.pauseToolbar, pauseBtn, GUIStyle.none)) {
						guiInteractionTime = Time.time;
						AudioSource.PlayClipAtPoint(internalData.ButtonSound,Vector3.zero, sfxVolume);
						SetPause(PauseType.InGamePause);
					}
				}
				
			}
		}
		
		Level level = ProfileProvider.CurrentLevel;
		// The tutorial toggle appears only on the start screen of a level that has tutorial
		// triggers. Both the icon and its label act as the button.
		if (currentPauseType == PauseType.GameStartPause
			&& level != null
			&& tutorialColliders.Length > 0) {
		
			Texture2D showTutTex = level.ShowTutorials ? internalData.TutorialsShowOn : internalData.TutorialsShowOff;
			if (GUI.Button(guiSettings.showTutorialsCbx, showTutTex, GUIStyle.none)
				|| GUI.Button(guiSettings.showTutorialsText, showTutorialsText, guiSettings.whiteText)) {
				AudioSource.PlayClipAtPoint(internalData.ButtonSound,Vector3.zero, sfxVolume);
				guiInteractionTime = Time.time;
				level.ShowTutorials = !level.ShowTutorials;
				if (tutorialColliders.Length > 0) {
					foreach (GameObject tutorial in tutorialColliders) {
						tutorial.collider.enabled = level.ShowTutorials;
					}
				}
			}
		}
		
		if (currentPauseType == PauseType.TutorialPause
			|| currentPauseType == PauseType.DeathTutorialPause) {
			Texture2D tutorialBackground = internalData.TutorialWindowBackground;
			GUI.DrawTexture(guiSettings.tutorialWindow, tutorialBackground);

			GUI.Label(guiSettings.tutorialText, currentTutorialText, guiSettings.blackText);
			GUI.DrawTexture(guiSettings.tutorialImage, currentTutorialImage);

			Texture2D nextBtn = internalData.TutorialButtonNext;
			if (GUI.Button(guiSettings.tutorialNext, nextBtn, GUIStyle.none)) {
				AudioSource.PlayClipAtPoint(internalData.ButtonSound,Vector3.zero, sfxVolume);
				// Next advances whichever page sequence is active. When it reports no more pages
				// the game resumes, which also lets EndLevelCoroutine continue after the death
				// tutorial.
				bool result = (currentPauseType == PauseType.DeathTutorialPause) ? FirstDeathTutorials() : NextTutorialPage();
				if (!result) {
					guiInteractionTime = Time.time;
					SetPause(PauseType.None);
				}
			}
		}
		
		// When medalIconVisible is true only the small icon shows; when it is false the full medal
		// window shows. SetPause clears the flag, so each pause opens with the window.
		if (currentPauseType == PauseType.InGamePause || currentPauseType == PauseType.GameStartPause) {
			if (medalIconVisible) {
				if (GUI.Button(guiSettings.medalIcon, internalData.MedalIcon, GUIStyle.none)) {
					AudioSource.PlayClipAtPoint(internalData.ButtonSound,Vector3.zero, sfxVolume);
					guiInteractionTime = Time.time;
					medalIconVisible = false;
				}
			} else {
				Texture2D window = internalData.MedalWindow;
				GUI.DrawTexture(guiSettings.medalWindow, window);
				
				Texture2D grail = internalData.MedalWindowGrail;
				
				GUI.Label(guiSettings.mwSilverSaved, levelInfo.SilverSaved, guiSettings.medalWindowText);
				GUI.Label(guiSettings.mwSilverRotations, levelInfo.SilverRotation, guiSettings.medalWindowText);
				GUI.Label(guiSettings.mwSilverTime, levelInfo.SilverTime, guiSettings.medalWindowText);
				if (levelInfo.SilverGrail) {
					GUI.DrawTexture(guiSettings.mwSilverGrail, grail);
				}
				
				GUI.Label(guiSettings.mwGoldSaved, levelInfo.GoldSaved, guiSettings.medalWindowText);
				GUI.Label(guiSettings.mwGoldRotations, levelInfo.GoldRotation, guiSettings.medalWindowText);
				GUI.Label(guiSettings.mwGoldTime, levelInfo.GoldTime, guiSettings.medalWindowText);
				if (levelInfo.GoldGrail) {
					GUI.DrawTexture(guiSettings.mwGoldGrail, grail);
				}
				
				Texture2D closeBtn = internalData.MedalWindowCloseBtn;
				if (GUI.Button(guiSettings.mwCloseBtn, closeBtn, GUIStyle.none)) {
					AudioSource.PlayClipAtPoint(internalData.ButtonSound,Vector3.zero, sfxVolume);
					guiInteractionTime = Time.time;
					medalIconVisible = true;
				}
			}
		}
		
		// Surrender is offered only for a level never finished. It is enabled while the campaign's
		// surrendered count is below the maximum, and the label shows how many remain: a maximum
		// of 3 with 1 used shows 2.
		if (showRestartAndSurrenderIcons) {
			if (level != null) {
				Profile p = ProfileProvider.CurrentProfile();
				Campaign c = level.GetParentCampaign(p);
				int cSurrended = c.CountOfSurrendedLevels();
				bool surrenderEnabled = cSurrended < ProfileProvider.MaxSurrendedLevelsInCampaign;
				bool lvlNotFinished = level.LevelState == LevelState.NotFinished;
				if (lvlNotFinished) {
					if (surrenderEnabled) {
						Texture2D surrenderBtn = internalData.BtnSurrender;
						if (GUI.Button(guiSettings.surrenderBtn, surrenderBtn, GUIStyle.none)) {
							guiInteractionTime = Time.time;
							level.LevelState = LevelState.Surrended;
							StartCoroutine(GameLogicCommon.LoadSceneWithSound("Campaign", internalData.ButtonSound, sfxVolume));
						}
					} else {
						Texture2D surrenderBtn = internalData.BtnSurrenderInactive;
						if (GUI.Button(guiSettings.surrenderBtn, surrenderBtn, GUIStyle.none)) {
							guiInteractionTime = Time.time;
							AudioSource.PlayClipAtPoint(internalData.InactiveButtonClick, Vector3.zero, sfxVolume);
						}
					}
					string leftSurrendedLevels = (ProfileProvider.MaxSurrendedLevelsInCampaign - cSurrended) + "\n" + leftText;
					GUI.Label(guiSettings.surrenderCounter, leftSurrendedLevels, guiSettings.blackText);
				}
			}
			Texture2D restartBtn = internalData.BtnRestart;
			if (GUI.Button(guiSettings.restartBtn, restartBtn, GUIStyle.none)) {
				guiInteractionTime = Time.time;
				StartCoroutine(GameLogicCommon.RestartScene(internalData.ButtonSound, sfxVolume));
			}
		} else if (showRestartAndNextLevelIcons) {
			Texture2D restartBtn = internalData.BtnRestart;
			if (GUI.Button(guiSettings.restartBtn, restartBtn, GUIStyle.none)) {
				guiInteractionTime = Time.time;
				StartCoroutine(GameLogicCommon.RestartScene(internalData.ButtonSound, sfxVolume));
			}
			
			Texture2D endLevelBtn = internalData.EndLevelIcon;
			if (GUI.Button(guiSettings.endLevelBtn, endLevelBtn, GUIStyle.none)) {
				guiInteractionTime = Time.time;
				StartCoroutine(GameLogicCommon.LoadSceneWithSound("Campaign", internalData.ButtonSound, sfxVolume));
			}
		}
		
		// Returning to the campaign is possible at any time except inside a tutorial window.
		if (currentPauseType != PauseType.TutorialPause
			&& currentPauseType != PauseType.DeathTutorialPause) {
			Texture2D backBtn = internalData.BtnBack;
			if (GUI.Button(guiSettings.backBtn, backBtn, GUIStyle.none)) {
				guiInteractionTime = Time.time;
				StartCoroutine(GameLogicCommon.LoadSceneWithSound("Campaign", internalData.ButtonSound, sfxVolume));
			}
		}
		
		// Both the icon and the text label resume play. The power-up overlays are drawn on top of
		// the icon.
		if (currentPauseType == PauseType.GameStartPause || currentPauseType == PauseType.InGamePause) {
			Texture2D resumeBtn = internalData.BtnResumeIcon;
			if (GUI.Button(guiSettings.playBtn, resumeBtn, GUIStyle.none)) {
				guiInteractionTime = Time.time;
				AudioSource.PlayClipAtPoint(internalData.ResumeGameSound,Vector3.zero, sfxVolume);
				SetPause(PauseType.None);
			}
			if (EnableGarlic) {
				GUI.DrawTexture(guiSettings.playBtn, internalData.BtnResumeGarlicOverlay);
			}
			if (EnableSpiderNet) {
				GUI.DrawTexture(guiSettings.playBtn, internalData.BtnResumeSpiderOverlay);
			}
			if (GUI.Button(guiSettings.playText, clickToPlayText, guiSettings.whiteTextMiddle)) {
				guiInteractionTime = Time.time;
				AudioSource.PlayClipAtPoint(internalData.ResumeGameSound,Vector3.zero, sfxVolume);
				SetPause(PauseType.None);
			}
		}
	}
	
	private LevelInfo levelInfo;

	/// <summary>
	/// Returns false when there are no first-death pages. Otherwise it advances one page within the
	/// current cluster and loads that page's text and image, returning false once the cluster runs
	/// out.
	/// </summary>
	public bool FirstDeathTutorials() {
		if (firstDeathTutorial == null) {
			return false;
		}
		
		firstDeathPageWithinCluster++;
		if (firstDeathPageWithinCluster >= firstDeathTutorial[firstDeathClusterIndex].Length) {
			firstDeathPageWithinCluster++;
			firstDeathClusterIndex = -1;
			return false;
		}
		
		TutorialTextItem curTutorialItem = firstDeathTutorial[firstDeathClusterIndex][firstDeathPageWithinCluster];
		currentTutorialText = curTutorialItem.Text;
		currentTutorialImage = Resources.Load("Textures/GUI/" + curTutorialItem.Image) as Texture2D;
		return true;
	}
	
	/// <summary>
	/// Pages come in clusters, one per tutorial trigger. Example with clusters of 2 and 1 pages:
	/// the first trigger shows pages 0 and 1, and its third Next moves to cluster 1 and returns
	/// false, which resumes play. The second trigger then shows its single page. Once every cluster
	/// has been used, each call returns false at once.
	/// </summary>
	public bool NextTutorialPage() {
		if (tutorialTextItems == null || currentTutorialClusterIndex >= tutorialTextItems.Length) {
			return false;
		}
		
		currentTutorialPageWithinCluster++;
		if (currentTutorialPageWithinCluster >= tutorialTextItems[currentTutorialClusterIndex].Length) {
			currentTutorialClusterIndex++;
			currentTutorialPageWithinCluster = -1;
			return false;
		}

		TutorialTextItem curTutorialItem = tutorialTextItems[currentTutorialClusterIndex][currentTutorialPageWithinCluster];
		currentTutorialText = curTutorialItem.Text;
		currentTutorialImage = Resources.Load("Textures/GUI/" + curTutorialItem.Image) as Texture2D;
		return true;
	}
	
	// MAIN LEVEL CALC
	void Update() {
		TouchControl();
		if (Input.GetKeyDown(KeyCode.Escape) &&
			currentPauseType != PauseType.TutorialPause &&
			currentPauseType != PauseType.DeathTutorialPause) {
			StartCoroutine(GameLogicCommon.LoadSceneWithSound("Campaign", internalData.ButtonSound, sfxVolume));
		}
		
		if (achievementsQueue.Count > 0 && !displayingAchievement) {
			displayingAchievement = true;
			AchievementNames achievementName = achievementsQueue.Dequeue();
			StartCoroutine(DisplayAchievementCoroutine(achievementName));
		}
		
		if (currentPauseType != PauseType.None) {
			return;
		}
		if (endLevelRunning) {
			return;
		}
		
		float currentLeft = MaxlevelTime - GetCurrentLevelTime() ;
		int vampCount = vampires.Count;
		if (!roosterPlayed && currentLeft < 5f) {
			roosterPlayed = true ;
			audio.PlayOneShot(internalData.RoosterSound) ;
		}
		// Checks run in priority order. A dead queen fails the level. All vampires gone with
		// enough home succeeds. Enough home with some still out enables the early finish and
		// succeeds at time up. Too few left to reach the target fails: with 3 needed, 1 home and 1
		// left, 1 + 1 < 3. Otherwise time up starts dawn once.
		if (queenDied) {
			if (!endLevelRunning) {
				EndLevel(false);
			}
		} else if (vampCount == 0 && vampireHomeCounter >= MinimumVampiresToSave) {
			if (!endLevelRunning) {
				EndLevel(true);
			}
		} else if (vampCount > 0 && vampireHomeCounter >= MinimumVampiresToSave) {
			if (!allowEndlevel) {
				allowEndlevel = true;
			}
			if (currentLeft < 0 && !endLevelRunning) {
				EndLevel(true);
			}
		} else if (vampireHomeCounter + vampCount < MinimumVampiresToSave) {
			if (!endLevelRunning) {
				EndLevel(false);
			}
		} else if (currentLeft < 0 && !dawnRunning) {
			dawnRunning = true;
			StartCoroutine(Dawn());
		}
	}
	
	private float touchTotalDistance;
	private bool twoFingers = false;
	Vector2 t0BeginPosition;
    Vector2 t1BeginPosition;
	private float t0BeginTime;
	private Vector3 touchBeginCamPosition;

	/// <summary>
	/// Two touches pan by the movement of their midpoint from the gesture start and zoom by the
	/// change in finger spacing since the last frame. One touch pans by its offset from where it
	/// began. Positions are computed from the camera position at gesture start, so drift does not
	/// build up.
	/// </summary>
	private void TouchControl(){
		int touchcount = Input.touchCount;
		if (touchcount < 1) {
			// twoFingers stays true until every finger lifts, so lifting one finger of a pinch
			// produces neither a tap nor a single-finger pan.
			twoFingers = false;
			return;
		}
		
		Touch t0 = Input.touches[0];
        
		if (t0.phase == TouchPhase.Began) {
			t0BeginTime = Time.time;
			t0BeginPosition = t0.position;
			touchBeginCamPosition = Camera.main.transform.position;
		}
		Transform camTransform = Camera.main.transform;
		if (Input.touchCount >= 2) {
			twoFingers = true;
			Touch t1 = Input.touches[1];
			if (t1.phase == TouchPhase.Began) {
				t1BeginPosition = t1.position;
			}
			// Pixels per world unit shrink as the camera rises. A 1080 px screen at height 20
			// gives 27, so a 54 px drag moves the camera 2 units.
			moveCoef = Screen.height / camTransform.position.y / 2f ;
			Vector2 beginTouchesCenter = (t0BeginPosition + t1BeginPosition) / 2;
			Vector2 currentTouchesCenter = (t0.position + t1.position) / 2;
			Vector2 shiftCenter = currentTouchesCenter - beginTouchesCenter;
			
			Vector2 prevDistanceVector = t0.position - t0.deltaPosition - (t1.position - t1.deltaPosition);
			float prevDist = prevDistanceVector.magnitude;
			
			Vector2 currentDistanceVector = t0.position - t1.position;
			float currDist = currentDistanceVector.magnitude;
			
			// At that scale, spreading the fingers 27 px further apart gives 27 / 27 * 2 = 2,
			// which lowers the camera by 2 units.
			float shiftDist = (currDist - prevDist) / moveCoef * 2f ;
			
			Vector3 touchResultPosition = new Vector3(touchBeginCamPosition.x - shiftCenter.x / moveCoef,
				camTransform.position.y - shiftDist,
				touchBeginCamPosition.z - shiftCenter.y / moveCoef);
			
			SetPosition(touchResultPosition);
			return;
		}
		
		bool inputWasClick = false ;
		if (t0.phase == TouchPhase.Began) {
			touchTotalDistance = 0f;
		} else if (t0.phase == TouchPhase.Moved || t0.phase == TouchPhase.Stationary) {
			touchTotalDistance += t0.deltaPosition.magnitude;
		} else if (t0.phase == TouchPhase.Ended) {
			float passedTime = Time.time - t0BeginTime;
			// A tap is under 20 px of total travel, shorter than 0.5 s, and not part of a
			// two-finger gesture.
			if (touchTotalDistance < 20 && !twoFingers && passedTime < 0.5) {
				inputWasClick = true ;
			}
		}
		
		if (t0.phase == TouchPhase.Moved || t0.phase == TouchPhase.Stationary) {
			if (!twoFingers) {
				Vector2 t = t0.position - t0BeginPosition;
				moveCoef = Screen.height / camTransform.position.y / 2f ;

				Vector3 touchResultPosition = new Vector3(touchBeginCamPosition.x - t.x / moveCoef,
					camTransform.position.y,
					touchBeginCamPosition.z - t.y / moveCoef);
				
				SetPosition(touchResultPosition);
			}
		}
		
		if (inputWasClick) {
			Vector3 mousePos = new Vector3(t0.position.x, t0.position.y, 0);
			Click(mousePos);
		}
	}

	//0 - idle, 1 - motionTracking, 2 - levelPanning
	private enum MouseBehaviorEnum {
		idle,
		motionTracking,
		levelPanning
	}
    private Vector3 origDistance;
    private float minDistanceToDrag;
	private MouseBehaviorEnum mouseBehavior;
	
	private void OSXControl() {
		MouseControl();
	}
	
	private float guiInteractionTime = 0;
	/// <summary>
	/// The scroll wheel or page keys zoom along the ray through the cursor and end this frame's
	/// handling. Otherwise buttons, dragging and keys are processed.
	/// </summary>
	private void MouseControl() {
		float scrollWheelDelta = Input.GetAxis("Mouse ScrollWheel");
		
		if (scrollWheelDelta != 0 || 
			Input.GetKey(KeyCode.PageDown) ||
			Input.GetKey(KeyCode.PageUp)) { // scroll
			Ray r = Camera.main.ScreenPointToRay(Input.mousePosition);
			
			// The wheel moves a full unit of ray direction and the page keys half a unit. A
			// negative direction zooms out.
			if (Input.GetAxis("Mouse ScrollWheel") > 0) {
				Move(r.direction);
			} else if (Input.GetKey(KeyCode.PageDown)) {
				Move(r.direction / 2);
			} else if (Input.GetAxis("Mouse ScrollWheel") < 0) {
				Move(-r.direction);
			} else if (Input.GetKey(KeyCode.PageUp)) {
				Move(-r.direction / 2);
			}
			
			return;
		}
		
		
		if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1)) {
			mouseBehavior = MouseBehaviorEnum.motionTracking;
			origDistance = Input.mousePosition;
		} else if (Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1)) {
			Vector3 mousePos = Input.mousePosition;
			// A release that ends a pan is not a click, and only the left button clicks.
			if (mouseBehavior != MouseBehaviorEnum.levelPanning) {
				if (Input.GetMouseButtonUp(0)) {
					Click(mousePos);
				}
			}
            mouseBehavior = MouseBehaviorEnum.idle;
		}
		
        // we are outside of scene move mode
        if (!Input.GetMouseButton(0) && !Input.GetMouseButton(1) && mouseBehavior != MouseBehaviorEnum.idle) {
			mouseBehavior = MouseBehaviorEnum.idle;
        }
		
		switch (mouseBehavior) {
		case MouseBehaviorEnum.motionTracking:
			if (Vector3.Distance(origDistance, Input.mousePosition) > minDistanceToDrag) {
				mouseBehavior = MouseBehaviorEnum.levelPanning;
			}
			break;
		case MouseBehaviorEnum.levelPanning:
            // Panning moves half a unit per unit of mouse axis, inverted so the board follows the
            // cursor.
            float shiftZ = -Input.GetAxis("Mouse Y") * 0.5f;
            float shiftX = -Input.GetAxis("Mouse X") * 0.5f;
			Move(new Vector3(shiftX, 0.0f, shiftZ));
			break;
		}
		
		// Power-up hotkeys work only during play or a tutorial pause. Only one branch of this
		// chain runs per frame, so a toggle key and an arrow key pressed together do not both act.
		if (EnableGarlic && (Input.GetKeyDown(KeyCode.G) || Input.GetKeyDown(KeyCode.E)) && PauseTypeAllowPowerUp()) {
			ToggleGarlicMode();
		} else if (EnableSpiderNet && (Input.GetKeyDown(KeyCode.N) || Input.GetKeyDown(KeyCode.Q)) && PauseTypeAllowPowerUp()) {
			ToggleSpiderNetMode();
		} else if (Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A)) {
			// Keyboard pan speed is twice the camera height per second, which keeps the on-screen
			// speed steady. At height 10 the camera moves 20 units per second.
			Move(-Vector3.right * (Camera.main.transform.position.y * Time.deltaTime * 2f));
		} else if (Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D)) {
			Move(Vector3.right * (Camera.main.transform.position.y * Time.deltaTime * 2f));
		} else if (Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W)) {
            Move(Vector3.forward * (Camera.main.transform.position.y * Time.deltaTime * 2f));
        } else if (Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.S)) {
            Move(-Vector3.forward * (Camera.main.transform.position.y * Time.deltaTime * 2f));
        }  
	}
	
	private bool PauseTypeAllowPowerUp() {
		return currentPauseType == PauseType.TutorialPause || currentPauseType == PauseType.None;
	}
	
	/// <summary>
	/// Opening a death-tutorial pause with no page to show resumes play at once.
	/// </summary>
	private void StepInDeathTutorial() {
		if (!FirstDeathTutorials()) {
			SetPause(PauseType.None);
		}
	}
	
	/// <summary>
	/// Opening a tutorial pause with no page left resumes play at once.
	/// </summary>
	private void StepInTutorial() {
		if (!NextTutorialPage()) {
			SetPause(PauseType.None);
		}
	}
	
	private void ToggleShowTutorials() {
		Level l = ProfileProvider.CurrentLevel;
		if (l == null) {
			return;
		}
		l.ShowTutorials = !l.ShowTutorials;
		GameObject[] tutorials = GameObject.FindGameObjectsWithTag("tutorial");
		foreach (GameObject to in tutorials) {
			to.collider.enabled = l.ShowTutorials;
		}
	}
	
	/// <summary>
	/// Board clicks act only during unpaused play.
	/// </summary>
	private void Click(Vector3 mousePos) {
		if (currentPauseType == PauseType.None) {
			MazeNodeInteraction(mousePos);
		}
	}

	/// <summary>
	/// Switching on first turns spider-net mode off, then places a garlic plane on every node that
	/// has a garlic prefab. Switching off destroys those planes. Only nodes with a central waypoint
	/// are scanned.
	/// </summary>
	public void ToggleGarlicMode() {
		AudioSource.PlayClipAtPoint(internalData.ButtonSound,Vector3.zero, sfxVolume);
		if (IsGarlicMode) {
			IsGarlicMode = false;
			foreach (GameObject go in garlicPlanesInstances) {
				Destroy(go);
			}
			garlicPlanesInstances.Clear();
		} else {
			if (IsSpiderNetMode) {
				ToggleSpiderNetMode();
			}
			IsGarlicMode = true;
			garlicPlanesInstances.Clear();
			foreach (Transform mazeNodeT in NodeCentralWaypoints.Keys) {
				if (mazeNodeT.GetComponent<MazeNodeScript>().GarlicPrefab != null) {
					GameObject instance = Instantiate(internalData.GarlicPlane, mazeNodeT.position, mazeNodeT.rotation) as GameObject;
					garlicPlanesInstances.Add(instance);
				}
			}
		}
	}
	
	/// <summary>
	/// Mirrors ToggleGarlicMode, using spider-net prefabs and planes and turning garlic mode off
	/// first.
	/// </summary>
	public void ToggleSpiderNetMode() {
		AudioSource.PlayClipAtPoint(internalData.ButtonSound,Vector3.zero, sfxVolume);
		if (IsSpiderNetMode) {
			IsSpiderNetMode = false;
			foreach (GameObject go in spiderNetInstances) {
				Destroy(go);
			}
			spiderNetInstances.Clear();
		} else {
			if (IsGarlicMode) {
				ToggleGarlicMode();
			}
			IsSpiderNetMode = true;
			spiderNetInstances.Clear();
			foreach (Transform mazeNodeT in NodeCentralWaypoints.Keys) {
				if (mazeNodeT.GetComponent<MazeNodeScript>().SpiderNetPrefab != null) {
					GameObject instance = Instantiate(internalData.SpiderNetPlane, mazeNodeT.position, mazeNodeT.rotation) as GameObject;
					spiderNetInstances.Add(instance);
				}
			}
		}
	}
	
	/// <summary>
	/// Serializable, so Unity shows it in the inspector as one group. Its hidden fields are filled
	/// by Awake.
	/// </summary>
	[System.Serializable]
	public class InternalData {
		public LayerMask interactionLayerMask;
    	public LayerMask GUIButtonsLayerMask;
		
		public GameObject MazeNodeRotationParticleEffect;
		public Light WorldLight;
		/// <summary>
		/// Target intensity that Dawn ramps the world light to.
		/// </summary>
		public float DayLightIntesity;
		public AudioClip RoosterSound;
		public GameObject NodeRotationAnimationObject;
		
		public GameObject BorderCorner;
		public GameObject BorderLine;
		
		[HideInInspector]
		public Texture2D spiderModeOn;
		[HideInInspector]
		public Texture2D spiderModeOff;
		[HideInInspector]
		public Texture2D garlicModeOn;
		[HideInInspector]
		public Texture2D garlicModeOff;
		
		public GameObject ArrowAboveHome;
		public GameObject GarlicPlane;
		public GameObject SpiderNetPlane;
		
		public Texture2D EndLevelIcon;
		public Texture2D CoffinIcon;
		public Texture2D RotationCounterIcon;
		public GameObject RotationCounter;
		
		public AudioSource CommonAudioSource;
		
		public AudioSource TilesAudioSource;
		public AudioClip[] TilesAudioClips;
		public AudioClip SpidersAudioClip;
		public AudioClip GarlicAudioClip;
		
		public GameObject HomeParticle;
		public AudioClip HomeSound;
		public AudioClip SuccessSound;
		public AudioClip FailSound;
		
		public AudioClip GoldMedalSound;
		public AudioClip SilverMedalSound;
		
		public GameObject AchievementDisplayer;
		public AudioClip PositiveAchievementSound;
		public AudioClip NegativeAchievementSound;
		
		public AudioClip ButtonSound;
		public AudioClip ResumeGameSound;
		public AudioClip InactiveButtonClick;
		/// <summary>
		/// Ordered by elapsed fraction of MaxlevelTime. OnGUI indexes from 0 to length minus 1, so
		/// at least one icon is needed.
		/// </summary>
		public Texture2D[] SunIcons;
		
		[HideInInspector]
		public Texture2D TutorialWindowBackground;
		public Texture2D TutorialButtonNext;
		public Texture2D TutorialsShowOn;
		public Texture2D TutorialsShowOff;
		
		[HideInInspector]
		public Texture2D MedalWindow;
		public Texture2D MedalWindowGrail;
		public Texture2D MedalWindowCloseBtn;
		
		public Texture2D BtnBack;
		public Texture2D BtnRestart;
		public Texture2D BtnPause;
		public Texture2D MedalIcon;
		
		public Texture2D BtnSurrender;
		public Texture2D BtnSurrenderInactive;
		public Texture2D BtnResumeIcon;
		[HideInInspector]
		public Texture2D BtnResumeSpiderOverlay;
		[HideInInspector]
		public Texture2D BtnResumeGarlicOverlay;
		
		public GameObject SuccessBannerObject;
		public GameObject FailBannerObject;
		public GameObject GoldMedalObject;
		public GameObject SilverMedalObject;
		
		public Texture2D PauseOverlay;
		public GameObject PauseParticle;
		
		public Font Font;
	}
	
	/// <summary>
	/// Layout in a reference space. GUIScale supplies the matrix and the screen width and height in
	/// that space, and rectangles are placed from the edges and the centre.
	/// </summary>
	private class GuiSettings {
		public float s;
		public Matrix4x4 mat;
		public float w;
		public float h;
		
		public GUIStyle whiteText;
		
		public Rect vampCounterIcon;
		public Rect vampCounterText;
		
		public Rect rotationCounterIcon;
		public Rect rotationCounterText;
		
		public GUIStyle yellowText;
		public Rect timeText;
		public Rect sunIcon;
		
		public Rect garlicIcon;
		public Rect spiderIcon;
		
		public Rect endLevelToolbar;
		public Rect restartToolbar;
		public Rect pauseToolbar;
		
		public Rect showTutorialsCbx;
		public Rect showTutorialsText;
		
		public GUIStyle blackText;
		public Rect tutorialWindow;
		public Rect tutorialText;
		public Rect tutorialImage;
		public Rect tutorialNext;
		
		public GUIStyle medalWindowText;
		public Rect medalIcon;
		public Rect medalWindow;
		public Rect mwSilverSaved;
		public Rect mwSilverRotations;
		public Rect mwSilverTime;
		public Rect mwSilverGrail;
		public Rect mwGoldSaved;
		public Rect mwGoldRotations;
		public Rect mwGoldTime;
		public Rect mwGoldGrail;
		public Rect mwCloseBtn;
		
		public Rect surrenderBtn;
		public Rect surrenderCounter;
		public Rect endLevelBtn;
	    public Rect restartBtn;
		public Rect backBtn;
		
		public Rect playBtn;
		public Rect playText;
		public GUIStyle whiteTextMiddle;
		
		public GuiSettings(Font font) {
			s = GUIScale.Scale();
			mat = GUIScale.Matrix();
			w = GUIScale.RealScreenWidth();
			h = GUIScale.RealScreenHeight();
			
			whiteText = new GUIStyle();
			whiteText.font = font;
			whiteText.normal.textColor = Color.white;
			
			vampCounterIcon = new Rect(5, 5, 128, 128);
			vampCounterText = new Rect(150, 25, 1024, 128);
			
			rotationCounterIcon = new Rect(5, 135, 128, 128);
			rotationCounterText = new Rect(150, 155, 1024, 128);
			
			// Right-anchored: the timer ends 100 units from the edge, left of the 180-wide sun
			// icon that starts at w - 185.
			timeText = new Rect(w - 260, 25, 160, 128);
			yellowText = new GUIStyle();
			yellowText.font = font;
			yellowText.normal.textColor = Color.yellow;
			yellowText.alignment = TextAnchor.UpperRight;
			
			sunIcon = new Rect(w - 185, 5, 180, 180);
			
			// Power-up buttons sit in the bottom row to the right of the back and medal buttons,
			// 20 units above the bottom edge.
			garlicIcon = new Rect(575, h - 160 - 20, 160, 160);
			spiderIcon = new Rect(385, h - 160 - 20, 160, 160);
			
			endLevelToolbar = new Rect(w - 550, h - 160 - 20, 160, 160);
			restartToolbar = new Rect(w - 360, h - 160 - 20, 160, 160);
			pauseToolbar = new Rect(w - 170, h - 160 - 20, 160, 160);
			
			showTutorialsCbx = new Rect(5, 265, 128, 128);
			showTutorialsText = new Rect(150, 285, 1024, 128);
			
			blackText = new GUIStyle();
			blackText.font = font;
			blackText.normal.textColor = Color.black;
			blackText.wordWrap = true;
			blackText.alignment = TextAnchor.MiddleCenter;
			
			tutorialWindow = new Rect(w / 2 - 800, h / 2 - 400, 1600, 800);
			tutorialText = new Rect(w / 2 - 300, h / 2 - 300, 900, 450);
			tutorialImage = new Rect(w / 2 - 650,  h / 2 - 200, 310, 310);
			tutorialNext = new Rect(w / 2 - 120, h / 2 - 40 + 180, 240, 160);
			
			medalWindowText = new GUIStyle();
			medalWindowText.font = font;
			medalWindowText.normal.textColor = Color.black;
			medalWindowText.alignment = TextAnchor.UpperLeft;
			
			medalIcon = new Rect(195, h - 160 - 20, 160, 160);
			// The medal window's rows are offset below the screen centre; gold rows are placed
			// above silver rows.
			medalWindow = new Rect(w / 2 - 800, h / 2 - 276 + 350, 1600, 552);
			mwSilverSaved = new Rect(w / 2 - 320, h / 2 + 410, 200, 200);
			mwSilverRotations = new Rect(w / 2 - 50, h / 2 + 410, 200, 200);
			mwSilverTime = new Rect(w / 2 + 180, h / 2 + 410, 200, 200);
			mwSilverGrail = new Rect(w / 2 + 320, h / 2 + 350, 192, 192);
			mwGoldSaved = new Rect(w / 2 - 320, h / 2 + 230, 200, 200);
			mwGoldRotations = new Rect(w / 2 - 50, h / 2 + 230, 200, 200);
			mwGoldTime = new Rect(w / 2 + 180, h / 2 + 230, 200, 200);
			mwGoldGrail = new Rect(w / 2 + 320, h / 2 + 170, 192, 192);
			mwCloseBtn = new Rect(w / 2 + 480, h / 2 + 280, 180, 180);
			
			// The result buttons share a row whose top is 160 above 70 percent of the height.
			surrenderBtn = new Rect(w / 2 + 272, 0.7f * h - 160, 320, 320);
			surrenderCounter = new Rect(w / 2 + 320, 0.7f * h - 160, 320, 320);
			restartBtn = new Rect(w / 2 - 96, 0.7f * h - 160, 320, 320);
			endLevelBtn = new Rect(w / 2 - 464, 0.7f * h - 160, 320, 320);
			backBtn = new Rect(5, h - 160 - 20, 160, 160);
			
			playBtn = new Rect(w / 2 - 80, 20, 160, 160);
			playText = new Rect(w / 2 + 100, 20, 512, 160);
			whiteTextMiddle = new GUIStyle();
			whiteTextMiddle.font = font;
			whiteTextMiddle.normal.textColor = Color.white;
			whiteTextMiddle.alignment = TextAnchor.MiddleLeft;
		}
	}
	
	/// <summary>
	/// Filled in Awake; GetMines returns the other set as it stands.
	/// </summary>
	private HashSet<GameObject> traps = new HashSet<GameObject>();
	private HashSet<Vector3> mines = new HashSet<Vector3>();
	private List<GameObject> garlicPlanesInstances = new List<GameObject>();
	private List<GameObject> spiderNetInstances = new List<GameObject>();
	
	/// <summary>
	/// These getters return the live collections, so callers that change them change this script's
	/// state.
	/// </summary>
	public Dictionary<Transform, Transform[]> GetNodeWaypoints() {
		return NodeWaypoints;
	}
	
	public Dictionary<Transform, Transform> GetNodeCentralWaypoints() {
		return NodeCentralWaypoints;
	}
	
	public HashSet<GameObject> GetTraps() {
		return traps;
	}
	
	public HashSet<Vector3> GetMines() {
		return mines;
	}
	
	public HashSet<VampireScript> GetVampires() {
		return vampires;
	}
	
	// TUTORIALS
	
	public bool IsTutorial() {
		// This game logic always reports that it is not a tutorial.
		return false;
	}
	
	/// <summary>
	/// Written only by SetPause.
	/// </summary>
	private PauseType currentPauseType = PauseType.None;
	private bool tutorialVisible = false;
	private bool btnGarlicVisible;
	private bool btnSpiderNetVisible;
	
	/// <summary>
	/// A page of -1 means no page of the cluster has been shown yet; the first call to a page
	/// function moves it to 0.
	/// </summary>
	private int currentTutorialClusterIndex = 0;
	private int currentTutorialPageWithinCluster = -1;
	private int firstDeathClusterIndex = 0;
	private int firstDeathPageWithinCluster = -1;
	private TutorialTextItem[][] tutorialTextItems;
	private TutorialTextItem[][] firstDeathTutorial;
	
	private string currentTutorialText = null;
	private Texture2D currentTutorialImage = null;
	
	/// <summary>
	/// Disables the trigger so each tutorial fires once per attempt, then pauses on the next page.
	/// </summary>
	public void ShowTutorialWindow(Collider collider) {
		collider.enabled = false;
		SetPause(PauseType.TutorialPause);
	}
	
	private GameObject[] tutorialColliders;

	string clickToPlayText;
	string showTutorialsText;
	string neededText;
	string savedText;
	string oneTurnText;
	string manyTurnsText;
	string leftText;
	
	private float sfxVolume;
	
	/// <summary>
	/// Exposes the volume read in Awake so other scripts can scale their sounds the same way.
	/// </summary>
	public float SfxVolume() {
		return sfxVolume;
	}
}
