/*
 * Moves an object by a fixed offset every unpaused physics step. Once LifeLen seconds of level
 * time have passed since Awake, it destroys the object and spawns an optional end-of-life effect
 * at its position.
 */
using UnityEngine;

public class MovingObjectScript : MonoBehaviour 
{
	// moving variables
	public Vector3 moveDirection;
	public float LifeLen = 5f;
	public GameObject EndLifeParticle;
	
	private IGameLogic gameScript;
	private float bornTime;
	
	void Awake()
	{		
		gameScript = GameLogicCommon.GetGameScript();
		bornTime = gameScript.GetCurrentLevelTime();
	}
	
	void FixedUpdate () 
	{
 		// moveDirection is added whole, so its length is the distance moved per physics step.
 		if (!gameScript.IsPause()) 
			transform.position += moveDirection;
		
		if (gameScript.GetCurrentLevelTime()>= bornTime+LifeLen)
		{
			Destroy(gameObject);
			if(EndLifeParticle != null)
				Instantiate(EndLifeParticle, transform.position, transform.rotation);
		}
	}
}
