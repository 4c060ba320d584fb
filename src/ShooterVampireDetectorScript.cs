/*
 * Makes the parent shooter fire on every physics step that a vampire stays inside this trigger,
 * except while paused; ShooterScript.Fire ignores calls while a shot is already in progress.
 */
using UnityEngine;

public class ShooterVampireDetectorScript : MonoBehaviour
{
	private ShooterScript shooterScript;
	private IGameLogic gameScript;

	void Awake ()
	{
		this.shooterScript = transform.parent.GetComponent<ShooterScript> ();
		this.gameScript = GameLogicCommon.GetGameScript ();
	}

	//Make shooter start shooting if the vampire is visible
	void OnTriggerStay (Collider collider)
	{
		if (gameScript.IsPause ()) {
			return;
		}

		if (shooterScript == null) {
			return;
		}
		VampireScript vampire = collider.GetComponent<VampireScript> ();
		if (vampire != null){
			shooterScript.Fire ();
		}
	}

}
