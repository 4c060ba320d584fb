/*
 * Drives one-shot level triggers. When the first collider enters, the trigger disables its own
 * collider, swaps its idle particles for a triggered burst, plays the wheel animation and sound,
 * lowers the button and props by one unit, and starts the coroutine named in
 * CoroutineNameWhenTriggered. Each coroutine finds its targets by scene object name and, most
 * after a one- or two-second wait, rotates a node through the game logic, switches lights or a
 * mirror off, or disables a gun, marking each target with a particle burst. The link to a
 * coroutine is by string, so renaming a coroutine breaks every level that names it.
 */
using UnityEngine;
using System.Collections;

public class TriggerScript : MonoBehaviour {
	
	public GameObject WheelWithAnimationObject;
	public GameObject TriggerButton;
	public GameObject TriggerProps;	
	
	public GameObject IdleParticleSystem;
	public GameObject TriggeredParticleSystem;
	
	private IGameLogic gameScript;
	/// <summary>
	/// Must match one of the IEnumerator method names below exactly, including case; null or empty
	/// starts nothing.
	/// </summary>
	public string CoroutineNameWhenTriggered;
	
	void Awake()
	{
		this.gameScript = GameLogicCommon.GetGameScript();
	}
	
	
	void OnTriggerEnter(Collider other) {
		
		// Disabling the collider first makes the trigger fire once, so later entries never reach
		// this method and the button cannot sink a second unit.
		collider.enabled = false;
		
		this.InstantiateTriggeredParticleSystem(transform.position);
		
		this.WheelWithAnimationObject.animation.Play();
		this.audio.Play();
		this.TriggerButton.transform.position += Vector3.down;
		this.TriggerProps.transform.position += Vector3.down;
		
		
		// StartCoroutine with a string looks the method up by name on this behaviour.
		if (!string.IsNullOrEmpty(CoroutineNameWhenTriggered))
			StartCoroutine(this.CoroutineNameWhenTriggered);
	}
	
	
	
	
	private void InstantiateTriggeredParticleSystem(Vector3 position)
	{
		Destroy(IdleParticleSystem);
		// The burst spawns 0.2 units back along z, rotated 270 degrees about x, and is removed
		// after five seconds.
		GameObject triggered = Instantiate(this.TriggeredParticleSystem, position-new Vector3(0,0,0.2f), Quaternion.Euler(270, 0, 0)) as GameObject;
		Destroy(triggered,5.0f);
	}
	
	
	IEnumerator _testCoroutine()
    {
		// Targets are found before the wait, so the named object must already exist when the
		// trigger fires.
		Transform node = GameObject.Find("nodeToRotate").transform;

        yield return new WaitForSeconds(1);
		
		gameScript.RotateNode(node);

		this.InstantiateTriggeredParticleSystem ( node.position);
	}	
	
	IEnumerator trigger06_01()
    {
		Transform node = GameObject.Find("nodeToRotate").transform;

        yield return new WaitForSeconds(2);
		
		gameScript.RotateNode(node);
		


		this.InstantiateTriggeredParticleSystem ( node.position);
	}
	
	IEnumerator trigger06_01_lock()
    {
		Transform node = GameObject.Find("lockIt").transform;

        yield return new WaitForSeconds(2);
		
		gameScript.RotateNode(node);
		

		this.InstantiateTriggeredParticleSystem ( node.position);
	}	
	
	IEnumerator trigger06_01real()
    {
		Transform node = GameObject.Find("Home").transform;

        yield return new WaitForSeconds(2);
		
		gameScript.RotateNode(node);
		

		this.InstantiateTriggeredParticleSystem ( node.position);
	}
	

	IEnumerator trigger06_02()
    {
		Transform node = GameObject.Find("Home").transform;

        yield return new WaitForSeconds(1);
		
		gameScript.RotateNode(node);
		

		this.InstantiateTriggeredParticleSystem ( node.position);
	}
	
	IEnumerator trigger06_06()
    {
		Transform node = GameObject.Find("Home").transform;

        yield return new WaitForSeconds(1);
		
		gameScript.RotateNode(node);
		

		this.InstantiateTriggeredParticleSystem ( node.position);
	}	
	
	IEnumerator trigger07_04()
    {
		GameObject gameObject = GameObject.Find("Gun_Trap");
		GunScript gun = gameObject.GetComponent<GunScript>();
		gun.enabled = false;
		
		this.InstantiateTriggeredParticleSystem( gameObject.transform.position);

		// There is no yield here, so the body runs as soon as the method is called and the gun is
		// disabled with no wait.
		return null;
	}	
	
	IEnumerator trigger07_07_rotateHome()
    {
		Transform node = GameObject.Find("Home").transform;

        yield return new WaitForSeconds(1);
		
		gameScript.RotateNode(node);
		

		this.InstantiateTriggeredParticleSystem ( node.position);
	}	

	IEnumerator trigger07_07_turnOffLights()
    {
		Transform light1 = GameObject.Find("Line_FF_Light1").transform;
		Transform light2 = GameObject.Find("Line_FF_Light2").transform;

        yield return new WaitForSeconds(1);
		
		// Only the child named light is switched off; the line object itself stays active.
		light1.FindChild("light").gameObject.SetActiveRecursively(false);
		this.InstantiateTriggeredParticleSystem ( light1.position);
		
		light2.FindChild("light").gameObject.SetActiveRecursively(false);
		this.InstantiateTriggeredParticleSystem ( light2.position);	}
	
	IEnumerator trigger07_07_rotateTrigger1()
    {
		Transform node = GameObject.Find("Line_FF_trigger1").transform;
		
        yield return new WaitForSeconds(1);
		
		gameScript.RotateNode(node);
		this.InstantiateTriggeredParticleSystem ( node.position);

	}	

	IEnumerator trigger07_07_rotateTrigger2()
    {
		Transform node = GameObject.Find("Line_FF_trigger2").transform;

        yield return new WaitForSeconds(1);

		gameScript.RotateNode(node);
		this.InstantiateTriggeredParticleSystem ( node.position);
	}	


	IEnumerator trigger08_04_DestroyMirror()
    {
		GameObject mirror = GameObject.Find("Mirror_Trap_ToKill");
		
        yield return new WaitForSeconds(1);
		
		mirror.SetActiveRecursively(false);
		this.InstantiateTriggeredParticleSystem ( mirror.transform.position);
	}

    IEnumerator RotateHome()
    {
		Transform node = GameObject.Find("Home").transform;
		
        yield return new WaitForSeconds(1);
		
		gameScript.RotateNode(node);
		this.InstantiateTriggeredParticleSystem ( node.position);
	}	

	
    IEnumerator RotateNode()
    {
		Transform node = GameObject.Find("NodeToRotate").transform;
		
        yield return new WaitForSeconds(1);
		
		gameScript.RotateNode(node);
		this.InstantiateTriggeredParticleSystem ( node.position);
	}


	
	IEnumerator RotateNodes()
	{
        yield return new WaitForSeconds(1);
		
		bool found = true;
		while (found)
			{
			// Each node found is renamed before it is rotated, so the next Find returns a
			// different NodeToRotate, and the loop ends when none is left, all in one frame after
			// the wait. Find is case-sensitive, so this NodeToRotate and the nodeToRotate used by
			// _testCoroutine and trigger06_01 match different objects.
			GameObject o = GameObject.Find("NodeToRotate");
			if (o!= null)
				{
				found = true;
				o.name = "RotatedNode";
				Transform node = o.transform;
				gameScript.RotateNode(node);
				this.InstantiateTriggeredParticleSystem ( node.position);				
				}
			else
				{
				found = false;
				}
			}
	}
	
	
    IEnumerator TurnOffLight1()
    {
		GameObject gameObject = GameObject.Find("LightToTurnOff1");
		
        yield return new WaitForSeconds(1);
		
		gameObject.SetActiveRecursively(false);
		this.InstantiateTriggeredParticleSystem ( gameObject.transform.position);
	}
    IEnumerator TurnOffLight2()
    {
		GameObject gameObject = GameObject.Find("LightToTurnOff2");
		
        yield return new WaitForSeconds(1);
		
		gameObject.SetActiveRecursively(false);
		this.InstantiateTriggeredParticleSystem ( gameObject.transform.position);
	}
	
	
	
}
