/*
 * Awake collects the trap-tagged objects, and Start indexes each active mazeComponent's children
 * named wp and its child named centralWP, then enables movement on each active vampire-tagged
 * object's VampireScript. Vampires leave the shared set when they reach home or die, and node
 * rotation hands that same set to GameLogicCommon.RotateNode. The getters return the live
 * collections themselves, so callers see later removals, and nothing in this class adds to the
 * mine set.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Game logic of a cinematic scene: the vampires walk the maze by their rules, the clock runs from
/// the scene's load and never pauses, and nothing is scored.
/// </summary>
public class CinematicsScript : MonoBehaviour, IGameLogic
{
	public AudioSource TilesAudioSource;
	public AudioClip[] TilesAudioClips;
	public GameObject MazeNodeRotationParticleEffect;
	public GameObject NodeRotationAnimationObject;

	private Dictionary<Transform, Transform[]> nodeWaypoints = new Dictionary<Transform, Transform[]>();
	private Dictionary<Transform, Transform> nodeCentralWaypoints = new Dictionary<Transform, Transform>();
	private HashSet<VampireScript> vampires = new HashSet<VampireScript>();
	private HashSet<GameObject> traps = new HashSet<GameObject>();
	private HashSet<Vector3> mines = new HashSet<Vector3>();

	void Awake()
	{
		// Replaces the empty set from the field initializer; filling it in Awake puts the traps in
		// place ahead of any Start in the scene.
		traps = GameLogicCommon.GetObjectsWithTag("trap");
	}

	void Start()
	{
		foreach (GameObject g in GameObject.FindGameObjectsWithTag("mazeComponent"))
		{
			Transform t = g.transform;
			List<Transform> wp = new List<Transform>();
			foreach (Transform child in t)
			{
				// Children with other names are skipped; a node with no centralWP gets no entry in
				// nodeCentralWaypoints, and with two, the later child overwrites the first.
				if (child.name == "wp")
					wp.Add(child);
				else if (child.name == "centralWP")
					nodeCentralWaypoints[t] = child;
			}
			// Every maze node gets an entry, an empty array when it has no wp children.
			nodeWaypoints[t] = wp.ToArray();
		}

		foreach (GameObject g in GameObject.FindGameObjectsWithTag("vampire"))
		{
			VampireScript vs = g.GetComponent<VampireScript>();
			vampires.Add(vs);
			vs.SetMovementEnabled(true);
		}
	}

	public void VampireHome(VampireScript vamp)
	{
		vampires.Remove(vamp);
	}

	public void VampireDied(VampireScript vamp)
	{
		vampires.Remove(vamp);
	}

	public void SetPickedGrail()
	{
	}

	public void RotateNode(Transform mazeNodeTransform)
	{
		// Passes the current vampire set, so vampires already home or dead are left out of the
		// rotation.
		GameLogicCommon.RotateNode(mazeNodeTransform, TilesAudioSource, TilesAudioClips,
			MazeNodeRotationParticleEffect, NodeRotationAnimationObject, null, null, vampires);
	}

	public void DisplayAchievement(AchievementNames achievement)
	{
	}

	public Dictionary<Transform, Transform[]> GetNodeWaypoints()
	{
		return nodeWaypoints;
	}

	public Dictionary<Transform, Transform> GetNodeCentralWaypoints()
	{
		return nodeCentralWaypoints;
	}

	public HashSet<GameObject> GetTraps()
	{
		return traps;
	}

	public HashSet<Vector3> GetMines()
	{
		return mines;
	}

	public HashSet<VampireScript> GetVampires()
	{
		return vampires;
	}

	public float GetCurrentLevelTime()
	{
		return Time.timeSinceLevelLoad;
	}

	public bool IsPause()
	{
		return false;
	}

	/// <summary>
	/// True, so vampires and traps record no achievement in a cinematic.
	/// </summary>
	public bool IsTutorial()
	{
		return true;
	}

	public void ShowTutorialWindow(Collider collider)
	{
	}

	public float SfxVolume()
	{
		return PlayerPrefs.HasKey("SFXVolume") ? PlayerPrefs.GetFloat("SFXVolume") : 1f;
	}
}
