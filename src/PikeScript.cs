/*
 * Freezes and resumes the object's first animation state in step with the game's pause, setting
 * its speed to 0 while paused and to AnimationSpeed otherwise.
 */
using UnityEngine;

public class PikeScript : MonoBehaviour {
	
	private IGameLogic gameScript;
	private AnimationState animState;
	private bool animEnabled = false;
	public float AnimationSpeed = 1.0f;

	// Use this for initialization
	void Awake () 
	{
		gameScript = GameLogicCommon.GetGameScript();
		animation.enabled = true;
		animEnabled = false;
		foreach (AnimationState state in animation)
		{
			// it is only one, use it
			animState = state;
			break;
		}
		// The animation starts frozen; the first unpaused Update sets its speed.
		animState.speed = 0.0f;
	}

	void Update () 
	{		
		// animEnabled makes the speed change only when the pause state flips, not on every frame.
		if (animEnabled && gameScript.IsPause())
		{
			 animEnabled = false;
			 animState.speed = 0f;
		}
		else
		if (!animEnabled && !gameScript.IsPause())
		{
			animEnabled = true;
			animState.speed = AnimationSpeed;
		}
	}
}
