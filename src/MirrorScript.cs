using UnityEngine;

/// <summary>
/// Rotates MirrorHead at a fixed step per physics tick and shows the light beam only while the
/// angle is in the 270-315 degree band.
/// </summary>
public class MirrorScript : MonoBehaviour
{
	public GameObject MirrorHead;
	public GameObject LightBeam;
	public float step = 3f;

	private IGameLogic gameScript;
	private bool lightBeamEnabled = false;
	private MeshRenderer[] renderers;
	private BoxCollider[] colliders;
	private float currentRotation = 0;
	private int counter;
	
	// on half-way = 315 - 270, and then mirrors rotation step converted to degrees

	void Awake()
	{
		gameScript = GameLogicCommon.GetGameScript();
		
		renderers = LightBeam.GetComponentsInChildren<MeshRenderer>();
		colliders = LightBeam.GetComponentsInChildren<BoxCollider>();
		
		foreach (var r in renderers)
			r.enabled = false;
		foreach( var c in colliders)
			c.enabled = false;
		
		// Overwritten on the first FixedUpdate; the angle is always recomputed from counter.
		currentRotation = 270;
		
		// Fast mirrors (more than 5 degrees per tick) play their loop at double pitch.
		if(Mathf.Abs(step)>5)
			audio.pitch = 2.0f;
	}
	
	void FixedUpdate () 
	{
		audio.enabled = !gameScript.IsPause();
		
		if (gameScript.IsPause()) return;
		
		// increment degrees with taking of sign of the step into account
		counter ++;
		
		// C# % keeps the sign of the dividend, so a positive step gives 0 to -359; the next line
		// maps that into 0..359. Example: counter 31, step 3 gives -93, then 267.
		currentRotation = counter * -step % 360;
		
		if(currentRotation<0)
			currentRotation += 360;
		
		MirrorHead.transform.localRotation = Quaternion.Euler(currentRotation,0,0);
		
		bool enableLightBeam = currentRotation >= 270 && currentRotation<=315; // lightBeam is enabled when pointing down
		
		// if (enable xor enable previous)
		if(lightBeamEnabled ^ enableLightBeam)
		{
			lightBeamEnabled = enableLightBeam;
			
			foreach (var r in renderers)
				r.enabled = enableLightBeam;
			foreach( var c in colliders)
				c.enabled = enableLightBeam;
		}
	}
}
