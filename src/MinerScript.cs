/*
 * Drives a miner that moves forward each physics step along a looping route of waypoints. On
 * touching a central waypoint it lays a mine, at most one per snapped grid cell, and it escapes
 * when a vampire comes near or a level-time limit passes. Awake turns it toward the first
 * waypoint, and OnTriggerEnter turns it toward the next one on arrival. Pause state, vampires,
 * mine positions and the trap list all come from the shared game logic object. Once escaping, it
 * stops moving and is destroyed shortly after.
 */
using System.Collections.Generic;
using UnityEngine;

public class MinerScript : MonoBehaviour {
	
	public float Speed = 0.02f;
	public GameObject MineObject;
	public GameObject[] Waypoints;

	public float AutoEscapeAfterTime;
	public AudioClip MineLayingSound;
	public AudioClip EscapingSound;
	public ParticleSystem[] escapeParticleSystems;
	
	private GameObject lastVisited;
	/// <summary>
	/// Index into Waypoints of the current goal. Awake resets it to 0 when waypoints exist, and
	/// FixedUpdate does no movement while it is -1.
	/// </summary>
	private int nextGoal = 1;
	private float timeRotationStart;
	private Quaternion fromRotation;
	private Quaternion targetRotation;	
	private bool escaping = false;

	private IGameLogic gameScript;
	/// <summary>
	/// A vampire at or within this distance makes the miner escape.
	/// </summary>
	private float escapeDistance = 1.5f;
		
	void Awake()
	{
		gameScript = GameLogicCommon.GetGameScript();
			
		if (Waypoints == null || Waypoints.Length == 0)
			return;
		
		nextGoal = 0;
		// set miner facing toward target
		Vector3 goal = Waypoints[nextGoal].transform.position;
		// Keeps the miner's own height so it turns only about the vertical axis.
		Vector3 lookTarget = new Vector3(goal.x, transform.position.y, goal.z);
		transform.LookAt(lookTarget);
	}

	void FixedUpdate () 
	{
		// While paused, the animation is disabled and nothing moves; the next unpaused step
		// enables it again.
		if (gameScript.IsPause())
		{
			animation.enabled = false;
			return;
		}
		else 
		{
			animation.enabled =true;
		}
		
		if (Waypoints == null || Waypoints.Length == 0 || nextGoal == -1) 
			return;
		
		if (!escaping)
		{
			// Speed is not scaled by time, so it is a distance per physics step.
			transform.position += transform.forward * Speed;			
			
			HashSet<VampireScript> vamps = gameScript.GetVampires();
			foreach (var script in vamps)
			{
				float distance = Vector3.Distance(script.transform.position, transform.position);
				if (distance <= escapeDistance)
					Escape();
			}

			// An AutoEscapeAfterTime of 0 or less turns off the timed escape.
			float levelTime = gameScript.GetCurrentLevelTime();
				if (AutoEscapeAfterTime > 0 && levelTime > AutoEscapeAfterTime)
				Escape();
		}
	}
	
	void Escape()
	{
		// Several close vampires, or the timed escape, call this in one step; the miner escapes once.
		if (escaping)
			return;
		foreach (var psys in escapeParticleSystems)
		{
			psys.enableEmission = true;
		}	
		escaping = true;
		animation.Play("escape");
		audio.PlayOneShot(EscapingSound);
		// The object is removed 1.8 seconds later, while the escape animation, sound and particles
		// run.
		Destroy(gameObject, 1.8f);
	}
	
	void OnTriggerEnter(Collider collider) 
	{
		// assuming this is central waypoint, so we should lay mine and check face direction
		if (collider.gameObject.name == "centralWP")
		{
			// for every 3x3 area only 1 mine is allowed
			Vector3 minePosition = new Vector3(Mathf.RoundToInt(transform.position.x / 3) * 3, 
			                                   Mathf.RoundToInt(transform.position.y / 3) * 3,
			                        Mathf.RoundToInt(transform.position.z / 3) * 3);
			// The position is snapped to the nearest multiple of 3 on each axis, so x 4.4 becomes
			// 3 (4.4/3 ≈ 1.47 rounds to 1) and x 4.6 becomes 6. Exact lookups in the shared mine
			// collection then match any miner in the same cell.
			var currentMines = gameScript.GetMines ();
			if (!currentMines.Contains(minePosition))
			{				
				var mineObject = Instantiate(MineObject, minePosition, Quaternion.identity) as GameObject;
				audio.PlayOneShot(MineLayingSound);
				currentMines.Add(minePosition);
				// The new mine is also registered in the game logic's trap list.
				gameScript.GetTraps().Add(mineObject);
			}
		}
		
		if (Waypoints == null || Waypoints.Length == 0)
			return;
		
		// Only the expected next waypoint advances the route; touching any other waypoint is
		// ignored. The modulo wraps back to 0, so with 4 waypoints the goals cycle 0, 1, 2, 3, 0.
		if (collider.gameObject == Waypoints[nextGoal]) 
		{
			nextGoal = (nextGoal + 1) % Waypoints.Length;
			
			Vector3 goal = Waypoints[nextGoal].transform.position;
			Vector3 lookTarget = new Vector3(goal.x, transform.position.y, goal.z);
			transform.rotation = Quaternion.LookRotation(lookTarget - transform.position);			
		}
	}
	
}
