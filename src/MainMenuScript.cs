/*
 * Drives the main menu. Awake reads the sound-effects volume from PlayerPrefs, applies
 * language-specific textures, gives the "Vampire" object the current profile's texture and spreads
 * the two menu halves according to screen aspect. Update casts a ray from each click against the
 * button layer and acts on the name of the object hit. Navigation buttons load a scene after the
 * button sound while sliding the button toward the camera. Exit or Escape slides the confirmation
 * dialog in and sets confirmingExit, which blocks navigation until No slides the dialog back; Yes
 * quits.
 */
using UnityEngine;
using System.Collections;

public class MainMenuScript : MonoBehaviour
{
    public GameObject LeftMenuPart;
    public GameObject RightMenuPart;

    public GameObject ConfirmationDialog;
    public LayerMask GUIButtonsLayer;

    public GameObject[] LocalizableObjects;
    private void SetLanguage()
    {
        var curLanguageStr = Localization.SelectedLanguage.ToString();
        // The path ends in the enum name, so ENG gives "Textures/menu/main_menu_buttons_ENG", and
        // that one texture is put on every localizable object.
        var buttonsTexturePath = "Textures/menu/main_menu_buttons_" + curLanguageStr;
        Texture tex = Resources.Load(buttonsTexturePath) as Texture;
        foreach (var obj in LocalizableObjects)
        {
            obj.renderer.material.mainTexture = tex;
        }

        string dialogTexturePath = "Textures/menu/Confirmation_texture_" + curLanguageStr;
        Texture dialogTex = Resources.Load(dialogTexturePath) as Texture;
        ConfirmationDialog.renderer.material.mainTexture = dialogTex;
    }

    private float sfxVolume;

    void Awake()
    {
        // The volume is 1 when no value has been saved.
        sfxVolume = PlayerPrefs.HasKey("SFXVolume") ? PlayerPrefs.GetFloat("SFXVolume") : 1;

        SetLanguage();
        var profile = ProfileProvider.CurrentProfile();
        var go = GameObject.Find("Vampire");
        go.renderer.material.mainTexture = ProfileProvider.GetProfileTexture(profile.ProfileName);

        // At 1024x768 the ratio is 1.33, so nothing moves; at 1920x1080 it is 1.78, so the left
        // part moves 0.9 left and the right part 0.3 right. A ratio of exactly 1.3 falls into the
        // first band because that band is tested first.
        float scrWidthByHeight = (float)Screen.width / Screen.height;
        if (scrWidthByHeight <= 1.3)
        {
            LeftMenuPart.transform.position += new Vector3(0.1f, 0, 0);
            RightMenuPart.transform.position += new Vector3(-0.15f, 0, 0);
        }
        else if (scrWidthByHeight >= 1.3f && scrWidthByHeight < 1.4f)
        {
            //no separated
        }
        else if (scrWidthByHeight >= 1.4f && scrWidthByHeight < 1.55f)
        {
            LeftMenuPart.transform.position += new Vector3(-0.35f, 0, 0);
            RightMenuPart.transform.position += new Vector3(0.25f, 0, 0);
        }
        else if (scrWidthByHeight >= 1.55f && scrWidthByHeight < 1.7f)
        {
            LeftMenuPart.transform.position += new Vector3(-0.6f, 0, 0);
            RightMenuPart.transform.position += new Vector3(0.25f, 0, 0);
        }
        else if (scrWidthByHeight >= 1.7f)
        {
            LeftMenuPart.transform.position += new Vector3(-0.9f, 0, 0);
            RightMenuPart.transform.position += new Vector3(0.3f, 0, 0);
        }
    }

    private enum MainMenuAction
    {
        Campaign,
        Achievements,
        Credits,
        Options,
        ChangeProfile
    }

    private bool confirmingExit = false;

    private IEnumerator LoadScene(Transform t, MainMenuAction action)
    {

        // The scene load starts before the button animation, and the level change waits for the
        // button sound, so the animation plays during that wait.
        switch (action)
        {
            case MainMenuAction.Campaign:
                StartCoroutine(GameLogicCommon.LoadSceneWithSound("Campaign", MenuButtonSound, sfxVolume));
                break;
            case MainMenuAction.Achievements:
                StartCoroutine(GameLogicCommon.LoadSceneWithSound("MainMenu_achievements", MenuButtonSound, sfxVolume));
                break;
            case MainMenuAction.Options:
                StartCoroutine(GameLogicCommon.LoadSceneWithSound("MainMenu_options", MenuButtonSound, sfxVolume));
                break;
            case MainMenuAction.ChangeProfile:
                StartCoroutine(GameLogicCommon.LoadSceneWithSound("MainMenu_profile", MenuButtonSound, sfxVolume));
                break;
            case MainMenuAction.Credits:
                StartCoroutine(GameLogicCommon.LoadSceneWithSound("Credits", MenuButtonSound, sfxVolume));
                break;
        }
        // Each step covers one fifteenth of the distance, so after 15 steps 0.02 s apart, about
        // 0.3 s, the button reaches the camera's position unless the level has changed first.
        Vector3 shift = (Camera.main.transform.position - t.position) / 15;
        for (int i = 0; i < 15; i++)
        {
            t.position += shift;
            yield return new WaitForSeconds(0.02f);
        }
    }

    public AudioClip MenuButtonSound;

    private IEnumerator AnimateConfirmation(Vector3 fromPos, Vector3 toPos)
    {

        // i runs from 0 to 5 inclusive, giving six positions at fractions 0, 0.2 … 1 over about
        // 0.25 s; the move is relative to where the dialog was when it started.
        int steps = 5;
        for (int i = 0; i <= steps; i++)
        {
            ConfirmationDialog.transform.position = Vector3.Lerp(fromPos, toPos, (float)i / steps);
            yield return new WaitForSeconds(0.05f);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Vector3 point = Input.mousePosition;
            Ray r = Camera.main.ScreenPointToRay(point);
            RaycastHit hit;
            // Only colliders on GUIButtonsLayer within 500 units are hit, and the hit object's
            // name picks the action.
            if (Physics.Raycast(r, out hit, 500, GUIButtonsLayer.value))
            {
                var name = hit.collider.gameObject.name;
                var tr = hit.collider.gameObject.transform;
                switch (name)
                {
                    case "Play_Camp":
                        // While the exit dialog is showing, navigation buttons return without
                        // acting.
                        if (confirmingExit) return;
                        StartCoroutine(LoadScene(tr, MainMenuAction.Campaign));
                        break;
                    case "Change_profile":
                        if (confirmingExit) return;
                        StartCoroutine(LoadScene(tr, MainMenuAction.ChangeProfile));
                        break;
                    case "Achievements":
                        if (confirmingExit) return;
                        StartCoroutine(LoadScene(tr, MainMenuAction.Achievements));
                        break;
                    case "Credits":
                        if (confirmingExit) return;
                        StartCoroutine(LoadScene(tr, MainMenuAction.Credits));
                        break;
                    case "Options":
                        if (confirmingExit) return;
                        StartCoroutine(LoadScene(tr, MainMenuAction.Options));
                        break;
                    case "Exit":
                        if (confirmingExit) return;
                        confirmingExit = true;
                        AudioSource.PlayClipAtPoint(MenuButtonSound, Vector3.zero);
                        // The dialog is shown by moving it 5 units along negative x, and No moves
                        // it 5 units back.
                        StartCoroutine(AnimateConfirmation(ConfirmationDialog.transform.position, ConfirmationDialog.transform.position + new Vector3(-5, 0, 0)));
                        break;
                    case "Yes":
                        Application.Quit();
                        break;
                    case "No":
                        confirmingExit = false;
                        AudioSource.PlayClipAtPoint(MenuButtonSound, Vector3.zero);
                        StartCoroutine(AnimateConfirmation(ConfirmationDialog.transform.position, ConfirmationDialog.transform.position + new Vector3(5, 0, 0)));
                        break;
                }
            }
        }
        else if (Input.GetKeyDown(KeyCode.Escape) && !confirmingExit)
        {
            // Escape is read only on frames without a mouse press, and it opens the dialog the
            // same way Exit does; while the dialog is showing, it is ignored.
            confirmingExit = true;
            AudioSource.PlayClipAtPoint(MenuButtonSound, Vector3.zero);
            StartCoroutine(AnimateConfirmation(ConfirmationDialog.transform.position, ConfirmationDialog.transform.position + new Vector3(-5, 0, 0)));
        }
    }
}
