/*
 * Runs the options screen. The music, effects and quality sliders are 3D objects moved along their
 * local z between -2 and 2, and z maps linearly to 0–1, with z 2 meaning 0 and z -2 meaning 1.
 * Clicks on the colour-lights checkbox and language box are found by raycasting against
 * GUIButtonsLayer. An on-screen button or Escape returns to the main menu. Volumes change at once
 * while dragging, but quality is applied and both volumes saved to PlayerPrefs only when the mouse
 * button is released. Music volume goes through the persistent MusicJukebox object when it exists.
 */
using UnityEngine;

public class OptionsScript : MonoBehaviour {
	
	public GameObject MusicVolumeSlider;
	public GameObject SfxVolumeSlider;
	public GameObject QualitySlider;
	public GameObject ColourLightsCheckbox;
	public GameObject ColourLightsTick;
	public GameObject LanguageBox;
	public GameObject SelectedLanguageObject;
	public GameObject OptionsModelObject;
	public GameObject OptionsTopBanner;
	public LayerMask GUIButtonsLayer;
	public Texture2D BackButton;
	public AudioClip BackButtonSound;

	private GameObject musicJukebox;
	private int desiredQuality;
	private int languageCount;
	private float sfxVolume;

	void Awake()
	{
		languageCount = System.Enum.GetNames(typeof(Localization.LanguageEnum)).Length;
		SetLanguage();
		
		musicJukebox = GameObject.Find("MusicJukebox");		
		if (musicJukebox != null)
		{
			float volume = musicJukebox.audio.volume;
			Vector3 position = MusicVolumeSlider.transform.localPosition;
			// This is the inverse of the slider mapping, so volume 0.25 gives z -(0.25*4-2) = 1.
			// The value read is the source's current volume, which is MasterVolume times the
			// playing track's volume.
			MusicVolumeSlider.transform.localPosition = new Vector3(position.x, position.y, -(volume * 4 -2));
		}
		
		sfxVolume = PlayerPrefs.HasKey("SFXVolume") ? PlayerPrefs.GetFloat("SFXVolume") : 1.0f;
		Vector3 sfxPosition = SfxVolumeSlider.transform.localPosition;
		SfxVolumeSlider.transform.localPosition = new Vector3(sfxPosition.x, sfxPosition.y, -(sfxVolume * 4 - 2));
		
		//Quality setup
		desiredQuality = QualitySettings.GetQualityLevel();
		// Places the quality handle at the current level. Awake then assigns ColourLights to
		// itself so the tick matches the stored value.
		SetQualityPosition();
		
		//ColourLights
		ColourLights = ColourLights;
	}
	
	void OnGUI()
	{		
		// The GUI is drawn through a scaled matrix, so the Rect is in GUIScale's virtual space;
		// the button's bottom edge sits 20 units above the bottom of that space.
		GUI.matrix = GUIScale.Matrix();
	     
		float screenHeight = GUIScale.RealScreenHeight();
     	
		if ( GUI.Button (new Rect (5,screenHeight-160-20,160,160), BackButton, GUIStyle.none))
		{
			BackToMainMenu();
		}
	}
	
	private void BackToMainMenu()
	{
		StartCoroutine(GameLogicCommon.LoadSceneWithSound("MainMenu", BackButtonSound, sfxVolume));
	}
	
	void Update()
	{			
		// react to escape
		if (Input.GetKeyDown(KeyCode.Escape))
		{				
			BackToMainMenu();
		}
		
		// Convert a point in 2d space ( our window ) to 3D space using a ray
		Vector3 mouse = Input.mousePosition;
		// The same ray serves both the click test and the drag test below.
		Ray ray = Camera.main.ScreenPointToRay(mouse);
		RaycastHit hit = new RaycastHit();
		
		// The checkbox and language box react only on the press frame, so holding the button does
		// not flip them repeatedly.
		if (Input.GetMouseButtonDown(0))
		{
			if (Physics.Raycast(ray, out hit, 50f, GUIButtonsLayer.value))
			{
				GameObject gameObject = hit.collider.gameObject;
				if (gameObject == ColourLightsCheckbox)
				{
					ColourLights = !ColourLights;
				}
				else				
				if (gameObject == LanguageBox)
				{
					SwitchToNextLanguage();
				}
			}
		}
		
		// Sliders update on every frame the button is held; the line object hit is identified by
		// its name.
		if (Input.GetMouseButton(0))
		{
			if (Physics.Raycast(ray, out hit, 50f, GUIButtonsLayer.value))
			{
				GameObject gameObject = hit.collider.gameObject;
				switch (gameObject.name)
				{
					case "slider_line_music_volume":
						// The returned 0–1 value becomes the jukebox's MasterVolume, which it
						// multiplies by the playing track's volume.
						float volume = SetVolumePosition(gameObject, hit, MusicVolumeSlider);
						if (musicJukebox != null)
							musicJukebox.GetComponent<MusicJukeboxScript>().SetMusicVolume(volume);
						break;
					
					case "slider_line_sfx_volume":
						sfxVolume = SetVolumePosition(gameObject, hit, SfxVolumeSlider);
						// The effects volume is previewed by starting the camera's audio source if
						// it is silent.
						Camera.main.audio.volume = sfxVolume;
						if (!Camera.main.audio.isPlaying)
							Camera.main.audio.Play();
						break;
			
					case "slider_line_quality":
						SetQualityPosition(gameObject, hit);
						break;
				}
			}
		}
		
		if(Input.GetMouseButtonUp(0))
		{
			// Quality is changed only on release and only when it differs; passing true to
			// SetQualityLevel also applies expensive changes.
			if (QualitySettings.GetQualityLevel()!= desiredQuality)
				QualitySettings.SetQualityLevel(desiredQuality, true);
			if (musicJukebox != null)
			{
				// Saves the source's current volume, the same value the slider is set from in
				// Awake.
				PlayerPrefs.SetFloat("MusicVolume", musicJukebox.audio.volume);
			}
			PlayerPrefs.SetFloat("SFXVolume", sfxVolume);
		}
	}
	
	private float SetVolumePosition(GameObject gameObject, RaycastHit hit, GameObject slider)
	{
		// The hit point is converted into the space of the hit object's parent, where z is clamped
		// to the -2 to 2 track.
		Vector3 localHit = gameObject.transform.parent.InverseTransformPoint(hit.point);
		float zPosition = localHit.z;
		if(zPosition > 2) zPosition = 2;
		if(zPosition < -2) zPosition = -2;
		Vector3 position = slider.transform.localPosition;
		slider.transform.localPosition = new Vector3(position.x, position.y, zPosition);
		// z 2 gives 0, z 0 gives 0.5 and z -2 gives 1.
		float volume = (2 - zPosition) / 4;		// 0 - 1
		return volume;
	}
	
	private void SetQualityPosition(GameObject gameObject, RaycastHit hit)
	{
		int count = QualitySettings.names.Length; 
		// With fewer than two levels there is no range to map onto, and count-1 would be zero in
		// the division below.
		if (count == 1 || count == 0)
			return;
		
		Vector3 localHit = gameObject.transform.parent.InverseTransformPoint(hit.point);
		float zPosition = localHit.z;
		if(zPosition > 2) zPosition = 2;
		if(zPosition < -2) zPosition = -2;

 		// With 6 quality levels the step is 0.2. z 0.5 gives percent 0.375, and 0.375/0.2 = 1.875
 		// rounds to level 2.
 		float step = 1f / (count-1);
		
		float percent = (2 - zPosition) / 4;
		desiredQuality = Mathf.RoundToInt(percent/step); 	
		
		// Snaps the handle to the chosen level's position instead of leaving it under the cursor.
		SetQualityPosition();
	}
	
	private void SetQualityPosition()
	{
		int count = QualitySettings.names.Length;
		if (count == 1 || count == 0)
			return;
		
		Vector3 position = QualitySlider.transform.localPosition;
		// With 6 levels, level 2 gives -(2/5*4-2) = 0.4, which the drag mapping turns back into
		// level 2.
		float zPosition = -((desiredQuality)/ (float)(count - 1) * 4 - 2);
		QualitySlider.transform.localPosition = new Vector3(position.x, position.y, zPosition);
	}
	
	
	/// <summary>
	/// Reads and writes the shared ProfileProvider flag. Writes are ignored while the checkbox
	/// object is inactive, and the tick object's active state follows the value.
	/// </summary>
	private bool ColourLights
	{
		get 
		{
			return ProfileProvider.ColourLights;
		}
		set 
		{
			if (!ColourLightsCheckbox.active)
				return;
			
			ProfileProvider.ColourLights = value;
			ColourLightsTick.SetActiveRecursively(value);
		}
	}
	
	private void SwitchToNextLanguage()
	{
		// The modulo wraps around the enum's integer values 0 to languageCount-1, so with 4
		// languages, 3 goes to 0.
		Localization.SelectedLanguage = (Localization.LanguageEnum)(((int)Localization.SelectedLanguage + 1) % languageCount);
		SetLanguage();
	}
	
	private void SetLanguage()
	{
		// Texture paths are built from the enum name, so each language needs these three Resources
		// textures. The choice is saved for the jukebox's Awake to restore on the next run.
		string languageName = Localization.SelectedLanguage.ToString();
		string textureName = "Textures/menu/Languages/"+languageName;
		Texture texture = Resources.Load(textureName) as Texture;
		SelectedLanguageObject.renderer.material.mainTexture = texture;
		
		string buttonTextureName = "Textures/menu/options_buttons_" + languageName;
		Texture buttonTexture = Resources.Load(buttonTextureName) as Texture;
		MeshRenderer[] buttonRenderers = OptionsModelObject.GetComponentsInChildren<MeshRenderer>();
		foreach (var renderer in buttonRenderers)
		{
			renderer.material.mainTexture = buttonTexture;
		}

		string topBannerTextureName = "Textures/menu/main_menu_buttons_" + languageName;
		Texture topBannerTexture = Resources.Load(topBannerTextureName) as Texture;
		OptionsTopBanner.renderer.material.mainTexture = topBannerTexture;
		
		PlayerPrefs.SetInt("Language", (int)Localization.SelectedLanguage);
	}
}
