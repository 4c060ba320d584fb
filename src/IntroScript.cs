/*
 * Runs the intro screen. The "continue" text pulses in transparency, and the bat sound plays once
 * each time the bat particle system goes from empty to having particles. The first click or key
 * press plays a sound and the bat fall animation, then loads the main menu one second later
 * through GameLogicCommon.
 */
using System.Collections;
using UnityEngine;

public class IntroScript : MonoBehaviour
{
    private TextMesh continueText;
    private ParticleSystem batsParticleSystem;
    private bool soundPlaying = false;
    float alphaMin = 0.3f;
    float alpha = 0.3f;
    float alphaDelta = 0.01f;

    void Awake()
    {
        RenderSettings.fog = false;
    }
    // Use this for initialization
    void Start()
    {
        continueText = GameObject.Find("ContinueText").GetComponent<TextMesh>();
        continueText.text = Localization.ExpandString("CLICK-TO-CONTINUE_MOBILE", "Touch to continue");
        batsParticleSystem = GameObject.Find("Bats_anim_particle").GetComponent<ParticleSystem>();
        soundPlaying = false;
    }

    void FixedUpdate()
    {
        // Alpha is applied before it is stepped, then bounced between 0.3 and 1 in steps of 0.01,
        // about 70 fixed steps each way.
        var currentColor = continueText.renderer.material.color;
        var newColor = new Color(currentColor.r, currentColor.g, currentColor.b, alpha);
        continueText.renderer.material.color = newColor;
        alpha += alphaDelta;
        if (alpha < alphaMin)
        {
            alpha = alphaMin;
            alphaDelta = 0.01f;
        }
        else if (alpha > 1)
        {
            alpha = 1;
            alphaDelta = -0.01f;
        }
    }
	
    // Update is called once per frame
    void Update()
    {
        if (batsParticleSystem.particleCount > 0)
        {
            if (!soundPlaying)
            {
                
                batsParticleSystem.audio.PlayOneShot(batsParticleSystem.audio.clip);
                soundPlaying = true;
            }
        }
        else
        {
            soundPlaying = false;
        }

        if (Input.GetMouseButtonDown(0) || Input.anyKeyDown)
        {
            // Disabling the component stops Update and FixedUpdate, so later clicks cannot start a
            // second load, while the coroutine started below keeps running.
            enabled = false;
            audio.PlayOneShot(audio.clip);
            GameObject bat = GameObject.Find("Bats_1");
            bat.animation.Play("bat_fall");
            StartCoroutine(LoadMainMenu());
        }
    }

    IEnumerator LoadMainMenu()
    {
        yield return new WaitForSeconds(1);
        GameLogicCommon.LoadScene("MainMenu");
    }
}
