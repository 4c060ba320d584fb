/*
 * Shows the current profile's achievements as a grid of badges and lets the player zoom into one.
 * Awake spawns one prefab per entry, picks its texture from the achieved and secret flags, and
 * maps each badge to its Achievement. A state machine driven from Update keeps input from
 * overlapping the animations. In idle, a click raycasts for a badge and starts ShowAchievement,
 * which moves that badge to a fixed spot, scatters the rest and then shows localized text. The
 * next click or Escape runs HideAchievement, which moves every badge back to the positions saved
 * in prevPositions.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AchievementsMenuScript : MonoBehaviour
{
	public Texture2D BackButton;
    public GameObject AchievementPrefab;
    public LayerMask GUIButtonsLayer;
    public TextMesh AchievementName;
    public TextMesh AchievementDescription;
    public AudioClip MenuButtonSound;
    public AudioClip BackButtonSound;

	private float sfxVolume = 1.0f;

    public GameObject TopBanner;

    /// <summary>
    /// Maps each spawned badge to its achievement. Its keys are also the full set of badges the two
    /// zoom coroutines move.
    /// </summary>
    Dictionary<GameObject, Achievement> achievementsDict = new Dictionary<GameObject, Achievement>();
    /// <summary>
    /// Filled by ShowAchievement and read by HideAchievement, so a zoom-out is only valid after a
    /// zoom-in has stored a position for every badge.
    /// </summary>
    Dictionary<GameObject, Vector3> prevPositions = new Dictionary<GameObject, Vector3>();

    /// <summary>
    /// idle accepts clicks and Back. zoomingIn and zoomingOut ignore input while a coroutine
    /// animates. ShowingAchievement waits for a click or Escape to zoom out.
    /// </summary>
    enum CurrentState { idle, zoomingIn, ShowingAchievement, zoomingOut };

    CurrentState currentState = CurrentState.idle;

    void SetLanguage()
    {
        string lang = Localization.SelectedLanguage.ToString();
        string langPath = "Textures/menu/main_menu_buttons_" + lang;
        Texture topBannerTexture = Resources.Load(langPath) as Texture;

        TopBanner.renderer.material.mainTexture = topBannerTexture;
    }

	void Awake ()
	{
		sfxVolume = (PlayerPrefs.HasKey("SFXVolume") ? PlayerPrefs.GetFloat("SFXVolume") : 1.0f);
        SetLanguage();

        // Grid layout: columns are 0.7 apart starting at x=-2.4 and rows move down 0.7 from y=2.2.
        // dX is the column step and dY the row step. For example, the ninth badge lands at (-2.4,
        // 1.5).
        float startX = -2.4f;
        float startY = 2.2f;
        float startZ = 5.0f;
        float dX = 0.7f;
        float dY = -0.7f;
        int rowSize = 8;
        int elementsInRow = 0;
        Achievements achievements = ProfileProvider.CurrentProfile().Achievements;
        float x = startX;
        float y = startY;
        float z = startZ;
        foreach (Achievement achievement in achievements.AchievementsList)
        {
            GameObject obj = Instantiate(AchievementPrefab, new Vector3(x, y, z), Quaternion.Euler(0.0f, 180.0f, 0.0f)) as GameObject;
            // Puts badges on the guiButtons layer so the Click raycast can hit them when
            // GUIButtonsLayer includes that layer.
            obj.layer = LayerMask.NameToLayer("guiButtons");

            achievementsDict[obj] = achievement;

            string achievementImagePath = "Textures/GUI/Achievements/" + achievement.Image;
            // A locked entry uses its _bw texture. A locked secret entry uses the shared Unknown
            // texture instead, replacing the _bw path. Once an entry is achieved, its own Image is
            // used whether it is secret or not.
            if (!achievement.Achieved)
            {
                achievementImagePath += "_bw";
            }
            if (!achievement.Achieved && achievement.Secret == AchievementSecret.Secret)
            {
                achievementImagePath = "Textures/GUI/Achievements/Unknown";
            }
            Texture2D achievementTexture = Resources.Load(achievementImagePath) as Texture2D;
            obj.renderer.material.mainTexture = achievementTexture;

            elementsInRow++;
            x = x + dX;
            if (elementsInRow == rowSize)
            {
                elementsInRow = 0;
                x = startX;
                y = y + dY;
            }
        }
	}

    IEnumerator ShowAchievement(GameObject achievementObject)
    {
        AudioSource.PlayClipAtPoint(MenuButtonSound, Vector3.zero, sfxVolume);
        prevPositions.Clear();

        Dictionary<GameObject, Vector3> desiredPositions = new Dictionary<GameObject, Vector3>();

        foreach (GameObject otherObject in achievementsDict.Keys)
        {
            if (otherObject == achievementObject)
            {
                prevPositions[achievementObject] = achievementObject.transform.position;
                desiredPositions[achievementObject] = new Vector3(-0.35f, 1.03f, 1.2f);
            }
            else
            {
                // Each other badge gets a random direction in the XY plane, normalized and scaled
                // to 5 units from the camera's x and y while keeping its own z. For example, (0.3,
                // 0.4) normalizes to (0.6, 0.8) and lands 3 right and 4 up of the camera.
                Vector3 cameraPosition = Camera.main.transform.position;
                prevPositions[otherObject] = otherObject.transform.position;
                float x = UnityEngine.Random.Range(-1.0f, 1.0f);
                float y = UnityEngine.Random.Range(-1.0f, 1.0f);
                // Normalizing (0,0,0) gives no direction, so this case is sent straight up.
                if (x == 0.0f && y == 0.0f)
                {
                    y = 1.0f;
                }
                float z = 0.0f;
                Vector3 onUnitCircle = Vector3.Normalize(new Vector3(x, y, z));                
                desiredPositions[otherObject] = 5.0f * onUnitCircle + new Vector3(cameraPosition.x, cameraPosition.y, otherObject.transform.position.z);
            }
        }
        // Five steps give six frames, at t = 0, 0.2 and so on up to 1.0, each 0.05 s apart, so
        // each badge ends exactly on its target.
        int steps = 5;
        for (int i = 0; i <= steps; ++i)
        {
            float t = (float)i / steps; 
            foreach(KeyValuePair<GameObject, Vector3> kvp in desiredPositions)
            {
                kvp.Key.transform.position = Vector3.Lerp(prevPositions[kvp.Key], kvp.Value, t);
            }
            yield return new WaitForSeconds(0.05f);
        }

        // The text appears and the state changes only after the move finishes, so clicks made
        // during the zoom are ignored.
        AchievementName.renderer.enabled = true;
        AchievementDescription.renderer.enabled = true;

        Achievement achievement = achievementsDict[achievementObject];

        // A locked secret entry shows ??? and the ACHI-SECRET text instead of its own keys.
        AchievementName.text = achievement.Secret == AchievementSecret.Secret && !achievement.Achieved ? "???" : Localization.ExpandString(achievement.Name, "");
        AchievementDescription.text = Localization.ExpandString("ACHI-DESCRIPTION", "") + "\n";
        AchievementDescription.text += achievement.Secret == AchievementSecret.Secret && !achievement.Achieved ? Localization.ExpandString("ACHI-SECRET", "") : Localization.ExpandString(achievement.Description, "");
        currentState = CurrentState.ShowingAchievement;
    }

    IEnumerator HideAchievement()
    {
        AudioSource.PlayClipAtPoint(MenuButtonSound, Vector3.zero, sfxVolume);
        Dictionary<GameObject, Vector3> initialPositions = new Dictionary<GameObject, Vector3>();

        foreach (GameObject otherObject in achievementsDict.Keys)
        {
            initialPositions[otherObject] = otherObject.transform.position;
        }

        AchievementName.renderer.enabled = false;
        AchievementDescription.renderer.enabled = false;

        int steps = 5;
        for (int i = 0; i <= steps; ++i)
        {
            float t = (float)i / steps;
            foreach (KeyValuePair<GameObject, Vector3> kvp in initialPositions)
            {
                // Each badge moves from where the zoom-in left it back to its saved position.
                kvp.Key.transform.position = Vector3.Lerp(kvp.Value, prevPositions[kvp.Key], t);
            }
            yield return new WaitForSeconds(0.05f);
        }
        currentState = CurrentState.idle;
    }

	void Click (Vector3 mousePos)
	{
        Ray ray = Camera.main.ScreenPointToRay(mousePos);
        RaycastHit hit = new RaycastHit();
        // Looks for a hit within 100 units on GUIButtonsLayer only. A miss leaves the state idle,
        // and the hit object is passed on as the chosen badge.
        if (Physics.Raycast(ray, out hit, 100, GUIButtonsLayer.value))
        {
            currentState = CurrentState.zoomingIn;
            GameObject achievementObject = hit.collider.gameObject;
            StartCoroutine(ShowAchievement(achievementObject));
        }
	}
	
	void OnGUI ()
	{
		GUI.matrix = GUIScale.Matrix();
        // The Back button is a square with sides of BackButton.height, placed near the bottom-left
        // of the scaled GUI space. It is ignored unless the state is idle.
        if (GUI.Button(new Rect(5.0f, GUIScale.RealScreenHeight() - BackButton.height - 10.0f, BackButton.height, BackButton.height), BackButton, GUIStyle.none))
        {
            if (currentState == CurrentState.idle)
            {
                BackToMainMenu();
            }
        }
	}

	private void BackToMainMenu()
	{
		StartCoroutine(GameLogicCommon.LoadSceneWithSound("MainMenu", BackButtonSound, sfxVolume));
	}
	
	void Update ()
	{
		if (Input.GetButtonDown ("Fire1")) 
		{
			Vector3 mousePos = Input.mousePosition;
            switch (currentState)
            {
                case CurrentState.idle:
                    Click(mousePos);
                    break;
                case CurrentState.zoomingIn:
                    break;
                case CurrentState.ShowingAchievement:
                    currentState = CurrentState.zoomingOut;
                    StartCoroutine(HideAchievement());
                    break;
                case CurrentState.zoomingOut:
                    break;
            }
		}
        else if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape closes a shown card, returns to the main menu when idle, and does nothing
            // during either animation.
            if (currentState == CurrentState.ShowingAchievement)
            {
                currentState = CurrentState.zoomingOut;
                StartCoroutine(HideAchievement());
            }
            else if (currentState == CurrentState.idle)
            {
                BackToMainMenu();
            }
        }
	}
}
