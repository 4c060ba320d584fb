/*
 * Kills the parent shooter when a vampire enters this trigger, recording the KilledAssassin
 * achievement on that vampire; contacts are ignored while the game is paused.
 */
using UnityEngine;

public class ShooterVampireCollision : MonoBehaviour
{
	private ShooterScript shooterScript;
	private IGameLogic gameScript;

	void Awake ()
	{
		this.shooterScript = transform.parent.GetComponent<ShooterScript> ();
		this.gameScript = GameLogicCommon.GetGameScript ();
	}

	//Handles vampire being killed event
	void OnTriggerEnter (Collider collider)
	{
		if (gameScript.IsPause ()) {
			return;
		}

		VampireScript vampire = collider.GetComponent<VampireScript> ();
		if (vampire != null) {
			vampire.HandleAchievement (AchievementNames.KilledAssassin);
			shooterScript.Die ();
		}
	}

}
