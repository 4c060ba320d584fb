/*
 * Drives an object around a closed loop of waypoints. It moves forward at the current segment's
 * speed each fixed step. On entering the trigger of the waypoint it is heading for, it turns to
 * face the next waypoint at its own height, timed by level time, and then moves on. The modulo
 * wraps the goal index back to 0, and nothing moves while the game is paused.
 */
using UnityEngine;

public class AutoPikeScript : MonoBehaviour
{
	private IGameLogic gameScript;
	public GameObject[] Waypoints;
	public float[] speedAtSegments;
	public float[] rotationSpeedAtWaypoints;
	
	GameObject lastVisited;
	private int nextGoal = 1;
	private bool rotating;
	private float timeRotationStart;
	private Quaternion fromRotation;
	private Quaternion targetRotation;
	
	void Awake()
	{			
		gameScript = GameLogicCommon.GetGameScript();
		if(Waypoints == null || Waypoints.Length == 0)
		{
			return;
		}
		nextGoal = 0;
		Vector3 goalPos = Waypoints[nextGoal].transform.position;
		Vector3 goalPosSameHeight = new Vector3(goalPos.x, this.transform.position.y, goalPos.z);
		this.transform.LookAt(goalPosSameHeight);
	}
	
	void FixedUpdate ()
	{
		if (gameScript.IsPause()) 
        {
            return;
        }
		if (Waypoints == null || Waypoints.Length == 0 || nextGoal == -1)
		{
			return;
		}
		
		if (rotating)
		{
			float timeDiff = gameScript.GetCurrentLevelTime() - timeRotationStart;
			
			// rotationSpeedAtWaypoints holds a duration, not a rate: 0.5 means the turn is
			// finished 0.5 level-time units after the trigger. Both arrays are indexed by
			// nextGoal, so each needs as many entries as Waypoints.
			if (timeDiff >= rotationSpeedAtWaypoints[nextGoal])
			{
				rotating = false;
				this.transform.rotation = targetRotation;
				return;
			}
			float t = timeDiff / rotationSpeedAtWaypoints[nextGoal];
			this.transform.rotation = Quaternion.Lerp(fromRotation, targetRotation, t);
		}
		else
		{
			this.transform.position += this.transform.forward * speedAtSegments[nextGoal];
		}
	}
	
	void OnTriggerEnter(Collider collider)
	{
		if (Waypoints == null || Waypoints.Length == 0)
		{
			return;
		}
		
		if (collider.gameObject == Waypoints[nextGoal])
		{
            nextGoal = (nextGoal + 1) % Waypoints.Length;
            
            timeRotationStart = gameScript.GetCurrentLevelTime();
			fromRotation = this.transform.rotation;
			
			Vector3 goalPos = Waypoints[nextGoal].transform.position;
			Vector3 goalPosSameHeight = new Vector3(goalPos.x, this.transform.position.y, goalPos.z);
			targetRotation = Quaternion.LookRotation((goalPosSameHeight - this.transform.position));
			rotating = true;
		}
	}
}
