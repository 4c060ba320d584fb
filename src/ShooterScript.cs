using UnityEngine;
using System.Collections;

public class ShooterScript : MonoBehaviour
{
	//Sound to play when killed
	public AudioClip DeathSound;

	//Sound to play when shooting
	public AudioClip GunFireSound;

	//Effect to play when killed
	public GameObject DeathShooterObject;

	//Effect to play when shooting
	public GameObject ShootParticleObject;

	//Projectile fired when shooting
	public GameObject ProjectileObject;

	//List of waypoints the shooter go through
	public GameObject[] Waypoints;

	//Last waypoint visited
	private GameObject lastVisited;

	//Variable to control movement between waypoints.
	private Quaternion fromRotation;
	private Quaternion targetRotation;

	//Variables to control if the shooter is shooting
	public float ShootDeltaTime = 1.0f;
	private float lastShoot = 0.0f;
	private bool shooting = false;	

	//Variables used to calculate where the next waypoint is
	private IGameLogic gameScript;
	/// <summary>
	/// -1 stops movement in FixedUpdate. Awake resets this to 0 when there are waypoints.
	/// </summary>
	private int nextGoal = 1;

	//Variable to configure the shooter speed
	public float Speed = 0.02f;
	public float BulletSpeed = 0.1f;

	void Awake ()
	{
		this.gameScript = GameLogicCommon.GetGameScript ();

		if (Waypoints == null || Waypoints.Length == 0) {
			return;
		}
		
		nextGoal = 0;
		Vector3 nextWaypoint = Waypoints [nextGoal].transform.position;
		// Y is flattened so the shooter turns only around the vertical axis.
		Vector3 sameY = new Vector3 (nextWaypoint.x, transform.position.y, nextWaypoint.z);
		transform.LookAt (sameY);
	}

	void FixedUpdate ()
	{
		if (gameScript.IsPause ()) {
			this.animation.enabled = false;
			return;
		}
		this.animation.enabled = true;
		if (Waypoints == null || Waypoints.Length == 0 || nextGoal == -1) {
			return;
		}
		if (!shooting) {
			// Movement is a fixed step per physics tick: at the default speed, 0.02 units per
			// tick.
			transform.position += transform.forward * Speed;
		} else {
			float now = gameScript.GetCurrentLevelTime ();
			// The shooter stays still for ShootDeltaTime seconds of level time after a shot, then
			// walks again.
			if (now > (lastShoot + ShootDeltaTime)) {
				animation.clip = animation.GetClip ("walk");
				animation.Play ();
				shooting = false;
			}
		}
	}

	//Fire flag
	public void Fire ()
	{
		// Fire is called each physics step while the vampire stays in range, so this guard allows
		// one shot per shooting cycle.
		if (shooting) {
			return;
		}
		shooting = true;
		lastShoot = gameScript.GetCurrentLevelTime ();
		animation.enabled = true;
		animation.clip = animation.GetClip ("shoot");
		animation.Play ();
		StartCoroutine (FireCoroutine ());
	}

	//Instantiate bullet particles and sounds
	private IEnumerator FireCoroutine ()
	{
		// The delay lines the projectile up with the shoot animation. The muzzle point is given in
		// local space.
		yield return new WaitForSeconds(0.5f);
		GameObject newProjectile = Instantiate (ProjectileObject, transform.TransformPoint(0.04f, 0.5f, 0.6f), 
			                                    Quaternion.LookRotation(-transform.right)) as GameObject;
		MovingObjectScript script = newProjectile.GetComponent<MovingObjectScript>();
		script.LifeLen = 5.0f;
		script.moveDirection = transform.forward * BulletSpeed;

		GameObject particle = Instantiate (ShootParticleObject, transform.TransformPoint(0.04f, 0.5f, 0.6f), Quaternion.LookRotation(-transform.right)) as GameObject;
		Destroy (particle, 5.0f);
		audio.PlayOneShot (GunFireSound);
	}

	//Instantiate dead shooter particle and sounds when the shooter is dead
	public void Die ()
	{
		// The sound lives on a separate object because this shooter is destroyed right away. That
		// object is removed after 10 s.
		GameObject audioGO = new GameObject ("deathShooterSound");
		Destroy (audioGO, 10.0f);
		audioGO.transform.position = transform.position;
		audioGO.AddComponent (typeof(AudioSource));
		audioGO.audio.volume = gameScript.SfxVolume ();
		audioGO.audio.dopplerLevel = 0.0f;
		audioGO.audio.PlayOneShot (DeathSound);
		audioGO.audio.rolloffMode = AudioRolloffMode.Linear;
		audioGO.audio.maxDistance = 100.0f;
		Instantiate (DeathShooterObject, transform.position, transform.rotation);
		Destroy (gameObject);
	}

	//Update next waypoint goal
	void OnTriggerEnter (Collider collider)
	{
		if (Waypoints == null || Waypoints.Length == 0) {
			return;
		}

		// Only reaching the waypoint it is heading for moves the goal on. The index wraps so the
		// patrol loops.
		if (collider.gameObject == this.Waypoints [nextGoal]) {
			nextGoal = (nextGoal + 1) % this.Waypoints.Length;

			Vector3 nextWaypoint = this.Waypoints [nextGoal].transform.position;
			Vector3 sameY = new Vector3 (nextWaypoint.x, transform.position.y, nextWaypoint.z);
			transform.rotation = Quaternion.LookRotation (sameY - transform.position);
		}
	}
}
