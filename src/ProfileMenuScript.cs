/*
 * Shows six fixed profiles as clickable 3D icons, each with a reset button and a progress
 * percentage, and switches to or resets the chosen profile before returning to the main menu.
 * Awake clones one scene icon, one reset button and one progress text into a three-by-two grid. It
 * records which profile each clone stands for in two dictionaries. Update raycasts each click
 * against those dictionaries, and the confirm flag splits it into two modes: first choosing or
 * resetting a profile, then answering the sliding confirmation dialog. The playingAnimation flag
 * blocks click and Escape input while a slide runs or after a profile has been chosen.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class ProfileMenuScript : MonoBehaviour
{

	public Texture2D BackButton;

	public GameObject HighlightPrefab;
	public GameObject Frame;

	public GameObject BtnResetProfile;

	public AudioClip BackButtonSound;
	public AudioClip InteractionSound;

	public GameObject ConfirmationDialog;
	public GameObject TopBanner;

	public GameObject ProgressText;

	/// <summary>
	/// Maps each icon and icon clone to its profile name; Update uses it both to recognise icon
	/// clicks and to pick the profile to load.
	/// </summary>
	private Dictionary<GameObject, string> vampiresDict = new Dictionary<GameObject, string> ();
	/// <summary>
	/// Maps each reset button, the scene's own one included, to the profile it resets.
	/// </summary>
	private Dictionary<GameObject, string> vampiresResetDict = new Dictionary<GameObject, string> ();

	/// <summary>
	/// These are the progress texts hidden while the confirmation dialog is out and shown again on
	/// "no".
	/// </summary>
	private List<GameObject> texts3d = new List<GameObject>();

	private float sfxVolume;

	/// <summary>
	/// Set before any slide or scene change. Only AnimateConfirmation clears it, so once an icon or
	/// "yes" is chosen, clicks and Escape stay blocked for the rest of this scene.
	/// </summary>
	private bool playingAnimation = false;

	/// <summary>
	/// True while the confirmation dialog is out; profileNameToConfirmReset keeps the name captured
	/// when the dialog was opened.
	/// </summary>
	private bool confirm = false;
	private string profileNameToConfirmReset;

	private void SetLanguage ()
	{
		// The language enum's name becomes the suffix of both texture paths, so each language
		// needs its own pair of textures.
		string selectedLanguage = Localization.SelectedLanguage.ToString ();
		string path = "Textures/menu/main_menu_buttons_" + selectedLanguage;
		Texture topBannerTxt = Resources.Load (path) as Texture;
		TopBanner.renderer.material.mainTexture = topBannerTxt;

		string confirmationPath = "Textures/menu/Confirmation_texture_" + selectedLanguage;
		Texture confirmationText = Resources.Load (confirmationPath) as Texture;
		ConfirmationDialog.GetComponentInChildren<Renderer> ().material.mainTexture = confirmationText;
	}
	
	private void HighlightAndFrame (GameObject vampireIcon)
	{
		// Every icon gets a frame, offset slightly in z so the frame and the icon don't share a
		// depth.
		Instantiate (Frame, vampireIcon.transform.position + new Vector3 (0.0f, 0.0f, 0.01f), vampireIcon.transform.rotation);
		Profile currentProfile = ProfileProvider.CurrentProfile ();
		// Only the icon whose profile matches the current one gets the highlight; the first call
		// may load the current profile from PlayerPrefs.
		if (vampiresDict [vampireIcon] == currentProfile.ProfileName) {
			Instantiate (HighlightPrefab, vampireIcon.transform.position + new Vector3 (0.0f, 0.0f, 0.2f), vampireIcon.transform.rotation);
		}
	}
	
	//Coroutine to animate the confirmation text
	private IEnumerator AnimateConfirmation (Vector3 fromPos, Vector3 toPos)
	{
		// Runs six steps at t = 0, 0.2, ... 1.0 with 0.05 s waits, so the dialog lands exactly on
		// toPos after about 0.3 s.
		for (int i = 0; i <= 5; i++) {
			ConfirmationDialog.transform.position = Vector3.Lerp (fromPos, toPos, i / 5.0f);
			yield return new WaitForSeconds (0.05f);
		}
		// Input is unblocked only once the dialog has fully arrived.
		playingAnimation = false;
	}

	private void CalculateProgress (GameObject vampire, GameObject text3d)
	{
		string playerName = vampiresDict [vampire];
		// Reads the stored profile without making it current, so filling in six percentages leaves
		// the active profile and the stored current-profile name untouched.
		Profile loadedProfile = ProfileProvider.LoadProfileWithoutRegistering (playerName);

		// The int cast drops the fraction, so a progress of 66.7 shows as "66%".
		text3d.GetComponent<TextMesh> ().text = ((int)loadedProfile.GetProgress ()) + "%";
	}

	void Awake ()
	{
		// Falls back to full volume when no SFX volume has been saved.
		sfxVolume = PlayerPrefs.HasKey ("SFXVolume") ? PlayerPrefs.GetFloat ("SFXVolume") : 1.0f;

		SetLanguage ();

		// The scene's "Vampire" object is the first slot and the template for the other five; the
		// scene's reset button and progress text are reused the same way.
		GameObject original = GameObject.Find ("Vampire");
		original.renderer.material.mainTexture = ProfileProvider.GetProfileTexture ("Vampirus");
		vampiresDict [original] = "Vampirus";
		vampiresResetDict [BtnResetProfile] = "Vampirus";
		HighlightAndFrame (original);
		CalculateProgress (original, this.ProgressText);
		this.texts3d.Add (this.ProgressText);

		// Clones are offset 2.2 units per column in x and -2.1 per row in y, giving a three-by-two
		// grid; this one is column 2, row 1.
		GameObject instance1 = Instantiate (original, original.transform.position + new Vector3 (2.2f, 0.0f, 0.0f), original.transform.rotation) as GameObject;
		instance1.renderer.material.mainTexture = ProfileProvider.GetProfileTexture ("Nosferio");
		vampiresDict [instance1] = "Nosferio";
		HighlightAndFrame (instance1);

		// Each reset button and progress text clone uses the same offset as its icon, so all three
		// stay aligned in a slot.
		GameObject instanceBtn1 = Instantiate (BtnResetProfile, BtnResetProfile.transform.position + new Vector3 (2.2f, 0.0f, 0.0f), BtnResetProfile.transform.rotation) as GameObject;
		vampiresResetDict [instanceBtn1] = "Nosferio";
		GameObject instanceProgressText1 = Instantiate (ProgressText, ProgressText.transform.position + new Vector3 (2.2f, 0.0f, 0.0f), ProgressText.transform.rotation) as GameObject;
		CalculateProgress (instance1, instanceProgressText1);
		this.texts3d.Add (instanceProgressText1);

		GameObject instance2 = Instantiate (original, original.transform.position + new Vector3 (2.2f * 2, 0.0f, 0.0f), original.transform.rotation) as GameObject;
		instance2.renderer.material.mainTexture = ProfileProvider.GetProfileTexture ("Xavier");
		vampiresDict [instance2] = "Xavier";
		HighlightAndFrame (instance2);

		GameObject instanceBtn2 = Instantiate (BtnResetProfile, BtnResetProfile.transform.position + new Vector3 (2.2f * 2, 0.0f, 0.0f), BtnResetProfile.transform.rotation) as GameObject;
		vampiresResetDict [instanceBtn2] = "Xavier";
		GameObject instanceProgressText2 = Instantiate (ProgressText, ProgressText.transform.position + new Vector3 (2.2f * 2f, 0.0f, 0.0f), ProgressText.transform.rotation) as GameObject;
		CalculateProgress (instance2, instanceProgressText2);
		this.texts3d.Add (instanceProgressText2);

		// The second row starts back in column 1, 2.1 units lower.
		GameObject instance3 = Instantiate (original, original.transform.position + new Vector3 (0.0f, -2.1f, 0.0f), original.transform.rotation) as GameObject;
		instance3.renderer.material.mainTexture = ProfileProvider.GetProfileTexture ("Bloodien");
		vampiresDict [instance3] = "Bloodien";
		HighlightAndFrame (instance3);

		GameObject instanceBtn3 = Instantiate (BtnResetProfile, BtnResetProfile.transform.position + new Vector3 (0.0f, -2.1f, 0.0f), BtnResetProfile.transform.rotation) as GameObject;
		vampiresResetDict [instanceBtn3] = "Bloodien";
		GameObject instanceProgressText3 = Instantiate (ProgressText, ProgressText.transform.position + new Vector3 (0.0f, -2.1f, 0.0f), ProgressText.transform.rotation) as GameObject;
		CalculateProgress (instance3, instanceProgressText3);
		this.texts3d.Add (instanceProgressText3);

		GameObject instance4 = Instantiate (original, original.transform.position + new Vector3 (2.2f, -2.1f, 0.0f), original.transform.rotation) as GameObject;
		instance4.renderer.material.mainTexture = ProfileProvider.GetProfileTexture ("Roxana");
		vampiresDict [instance4] = "Roxana";
		HighlightAndFrame (instance4);

		GameObject instanceBtn4 = Instantiate (BtnResetProfile, BtnResetProfile.transform.position + new Vector3 (2.2f, -2.1f, 0.0f), BtnResetProfile.transform.rotation) as GameObject;
		vampiresResetDict [instanceBtn4] = "Roxana";
		GameObject instanceProgressText4 = Instantiate (ProgressText, ProgressText.transform.position + new Vector3 (2.2f, -2.1f, 0.0f), ProgressText.transform.rotation) as GameObject;
		CalculateProgress (instance4, instanceProgressText4);
		this.texts3d.Add (instanceProgressText4);

		GameObject instance5 = Instantiate (original, original.transform.position + new Vector3 (2.2f * 2.0f, -2.1f, 0.0f), original.transform.rotation) as GameObject;
		instance5.renderer.material.mainTexture = ProfileProvider.GetProfileTexture ("Beatrix");
		vampiresDict [instance5] = "Beatrix";
		HighlightAndFrame (instance5);

		GameObject instanceBtn5 = Instantiate (BtnResetProfile, BtnResetProfile.transform.position + new Vector3 (2.2f * 2.0f, -2.1f, 0.0f), BtnResetProfile.transform.rotation) as GameObject;
		vampiresResetDict [instanceBtn5] = "Beatrix";
		GameObject instanceProgressText5 = Instantiate (ProgressText, ProgressText.transform.position + new Vector3 (2.2f * 2.0f, -2.1f, 0.0f), ProgressText.transform.rotation) as GameObject;
		CalculateProgress (instance5, instanceProgressText5);
		this.texts3d.Add (instanceProgressText5);

	}

	/// <summary>
	/// Moves the chosen object toward the camera in ten steps, t = 0.1 to 1.0 at 0.05 s each, so it
	/// reaches the camera position after about 0.5 s while the scene load runs alongside. It does
	/// not clear playingAnimation.
	/// </summary>
	private IEnumerator AnimationCoroutine (GameObject vampireIcon)
	{
		Vector3 initialPosition = vampireIcon.transform.position;
		Vector3 desiredPosition = Camera.main.transform.position;

		int frames = 10;
		for (int f = 1; f <= frames; f++) {
			float t = (float)f / frames;
			vampireIcon.transform.position = Vector3.Lerp (initialPosition, desiredPosition, t);
			yield return new WaitForSeconds (0.05f);
		}
		
	}

	void OnGUI ()
	{
		GUI.matrix = GUIScale.Matrix ();
		float screenHeight = GUIScale.RealScreenHeight ();
		// In the scaled GUI space the 160-unit square sits 5 units from the left and 20 from the
		// bottom; with a scaled height of 1080 its top is at 900.
		Rect backBtn = new Rect (5,  screenHeight - 160.0f - 20, 160, 160);
		if (GUI.Button (backBtn, BackButton, GUIStyle.none)) {
			// The back button checks neither playingAnimation nor confirm, so it works even during
			// a slide or with the dialog open.
			StartCoroutine (GameLogicCommon.LoadSceneWithSound("MainMenu", BackButtonSound, sfxVolume));
		}
	}

	void Update ()
	{
		if (playingAnimation) {
			return;
		}

		if (Input.GetButtonDown ("Fire1")) {
			Vector3 pos = Input.mousePosition;
			RaycastHit hit;
			Ray ray = Camera.main.ScreenPointToRay (pos);
			//Check if we selected a vampire or a reset button
			if (Physics.Raycast (ray, out hit)) {
				// The hit collider's own object is the lookup key, so a click on a child collider
				// or on a frame matches nothing.
				GameObject gameObject = hit.collider.gameObject;
				if (!confirm) {
					if (vampiresDict.ContainsKey (gameObject)) {
						string playerName = vampiresDict [gameObject];
						playingAnimation = true;
						// LoadProfile also stores this name as the current profile, so the main
						// menu opens with it.
						ProfileProvider.LoadProfile (playerName);
						StartCoroutine (GameLogicCommon.LoadSceneWithSound("MainMenu", InteractionSound, sfxVolume));
						StartCoroutine (AnimationCoroutine (hit.collider.gameObject));
					} else if (vampiresResetDict.ContainsKey (gameObject)) {
						playingAnimation = true;
						AudioSource.PlayClipAtPoint (InteractionSound, new Vector3 (0, 0, 0), sfxVolume);
						this.SetProgressVisibility(false);
						// The dialog slides 10 units left from wherever it is, and "no" slides it
						// the same 10 units back, so the two moves must stay paired.
						StartCoroutine (AnimateConfirmation (ConfirmationDialog.transform.position, ConfirmationDialog.transform.position - new Vector3 (10.0f, 0.0f, 0.0f)));
						// The mode and the chosen name are set while the slide is still running;
						// playingAnimation keeps input out until it ends.
						confirm = true;
						profileNameToConfirmReset = vampiresResetDict [gameObject];
					}
				} else {
					//Check if we're confirming reset
					if (gameObject.CompareTag ("yes")) {
						playingAnimation = true;
						// The profile must be loaded first, because ResetCurrentProfile resets
						// whichever profile is current.
						ProfileProvider.LoadProfile (profileNameToConfirmReset);
						ProfileProvider.ResetCurrentProfile ();
						StartCoroutine (GameLogicCommon.LoadSceneWithSound("MainMenu", InteractionSound, sfxVolume));
						// The object animated here is the "yes" button that was hit.
						StartCoroutine (AnimationCoroutine (hit.collider.gameObject));
					} else if (gameObject.CompareTag ("no")) {
						playingAnimation = true;
						AudioSource.PlayClipAtPoint (InteractionSound, new Vector3 (0, 0, 0), sfxVolume);
						this.SetProgressVisibility(true);
						StartCoroutine (AnimateConfirmation (ConfirmationDialog.transform.position, ConfirmationDialog.transform.position + new Vector3 (10.0f, 0.0f, 0.0f)));
						// This returns to selection mode. A click on anything without the yes or
						// no tag leaves the dialog open and changes nothing.
						confirm = false;
					}
				}
			}
		} else if (Input.GetKeyDown (KeyCode.Escape)) {
			// Escape is only read in frames without a Fire1 press, and like clicks it is blocked
			// by playingAnimation.
			StartCoroutine (GameLogicCommon.LoadSceneWithSound("MainMenu", BackButtonSound, sfxVolume));
		}
	}
	
	private void SetProgressVisibility (bool visible)
	{
		foreach (GameObject textMesh in this.texts3d) {
			// Only the renderer is toggled, so the texts keep their values while hidden.
			textMesh.GetComponent<MeshRenderer>().enabled = visible;
		}
	}
}
