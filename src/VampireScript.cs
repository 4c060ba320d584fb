/*
 * Moves one vampire across maze tiles and reacts to what it touches. A collision with a tile makes
 * that tile the current node. The vampire then walks to the tile's central waypoint, and from
 * there to an exit waypoint chosen by its VampireType; touching a wall after the centre chooses
 * the next exit. Trigger colliders change its speed, grant achievements, kill it or take it home,
 * and each outcome is reported to the IGameLogic controller fetched in Awake.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// Script attached to the vampire prefab
public class VampireScript : MonoBehaviour
{
    // Set to false when a new goal waypoint is chosen, true when reaching central waypoint
    bool beenInCenter;

    /// <summary>
    /// Key into the controller's waypoint dictionaries; it is replaced only in OnCollisionEnter.
    /// </summary>
    Transform currentMazeNode;

    /// <summary>
    /// Exit chosen by ResetNodeNavigation. It is left null when no exit can be chosen, which halts
    /// movement in FixedUpdate.
    /// </summary>
    Transform goalWP;
    Transform centralWP;

    bool movementEnabled;
    bool dying;

    IGameLogic gameScript;
    float originalVampireSpeed;
    float originalAnimSpeed;
    bool isTutorial;

    public GameObject LightHitParticleEffect;
    public GameObject MineExplosionParticle;

    public VampireType vampireType;

    public AudioClip[] screamSounds;
    public AudioClip GrailSound;
    public AudioClip MineExplosionSound;
    public bool IsQueen;

    /// <summary>
    /// Distance moved per fixed step on the XZ plane. Animation speed is kept at VampireSpeed /
    /// 0.02.
    /// </summary>
    public float VampireSpeed = 0.05f;

    /// <summary>
    /// Freezes movement and the first child Animation together, so a disabled vampire stops
    /// mid-pose.
    /// </summary>
    public void SetMovementEnabled(bool bvalue)
    {
        Animation animation = GetComponentInChildren<Animation>();
        animation.enabled = movementEnabled = bvalue;
    }

    void Awake()
    {
        // Example: the default 0.05 gives 2.5. The spider-net and normal-speed triggers use the
        // same ratio, so animation speed scales with movement speed.
        float animSpeed = VampireSpeed / 0.02f;
        SetAnimationSpeed(animSpeed);

        originalVampireSpeed = VampireSpeed;
        originalAnimSpeed = animSpeed;

        gameScript = GameLogicCommon.GetGameScript();
    }

    void FixedUpdate()
    {
        if (!movementEnabled)
        {
            return;
        }

        // Without a tile or an exit, the vampire stands still until OnCollisionEnter or
        // ResetNodeNavigation supplies the waypoints.
        if (currentMazeNode == null || goalWP == null || centralWP == null)
        {
            return;
        }

        // Heads for the centre first, and for the exit only after the centralWP trigger sets
        // beenInCenter. Only x and z change. Example: a goal 3 units away along x at speed 0.05
        // takes 60 fixed steps.
        Transform curgoal = beenInCenter ? goalWP : centralWP;
        Vector2 toGoal = new Vector2(curgoal.position.x - transform.position.x, curgoal.position.z - transform.position.z);
        Vector2 step = toGoal.normalized * VampireSpeed;
        Vector3 nextPosition = new Vector3(transform.position.x + step.x, transform.position.y, transform.position.z + step.y);

        transform.LookAt(nextPosition);

        transform.position = nextPosition;
    }

    private void SetAnimationSpeed(float animSpeed)
    {
        Animation animation = GetComponentInChildren<Animation>();

        foreach (AnimationState state in animation)
        {            
            state.speed = animSpeed;
        }
    }

    public void ResetVampSpeed()
    {
        VampireSpeed = originalVampireSpeed;
        SetAnimationSpeed(originalAnimSpeed);        
    }

    public Transform GetCurrentMazeNode()
    {
        return currentMazeNode;
    }

    // TriggerEnter is called when this object enters a trigger collider
    void OnTriggerEnter(Collider collider)
    {
        // Grail and spider net return early, so those colliders never reach the name and tag
        // checks below.
        if (collider.CompareTag("grail"))
        {
            gameScript.SetPickedGrail();

            audio.PlayOneShot(GrailSound);

            GameObject grail = collider.gameObject;
            grail.GetComponentInChildren<Animation>().Play();
            GameObject.Destroy(grail, 5f);
            return;
        }
        else if (collider.CompareTag("spiderNet"))        
        {
            // Inside a net: speed 0.006, animation speed 0.3. OnTriggerExit restores the values
            // from Awake.
            VampireSpeed = 0.006f;
            SetAnimationSpeed(VampireSpeed / 0.02f);

            return;
        }

        string colliderName = collider.name;
        // Matched by object name, not by tag. The flag turns true once per node and is cleared
        // only by ResetNodeNavigation.
        if (colliderName == "centralWP" && !beenInCenter)
        {
            beenInCenter = true;
        }
        else if (collider.CompareTag("wallColider") && beenInCenter)
        {
            // Walls count only after the centre, so a wall touched while entering a tile does not
            // reroute the vampire.
            ResetNodeNavigation();
        }
        else if (collider.CompareTag("lightColider")) // lethal beam
        {
            HandleAchievement(AchievementNames.KilledByLight);

            DieInPain();
        }
        else if (collider.CompareTag("gunProjectile")) // bullet
        {
            HandleAchievement(AchievementNames.KilledByWeapon);

            DieInPain();
        }
        else if (collider.CompareTag("mirrorBeam")) // mirror beam
        {
            HandleAchievement(AchievementNames.KilledByMirror);

            DieInPain();
        }
        else if (collider.CompareTag("pike")) // pike
        {
            HandleAchievement(AchievementNames.KilledByPike);

            DieInPain();
        }
        else if (collider.CompareTag("well")) // well
        {
            HandleAchievement(AchievementNames.VampireWellFall);

            DieInPain();
        }

        else if (collider.CompareTag("mine")) // mine
        {
            HandleAchievement(AchievementNames.KilledByMine);

            GameObject explosion = (GameObject)GameObject.Instantiate(MineExplosionParticle, collider.transform.position, Quaternion.identity);
            GameObject.Destroy(explosion, 2);

            DieInPain();

            // The mine's position is the key in the mine set. Both controller sets drop the mine
            // before it is destroyed, so later reads of GetMines or GetTraps no longer see it.
            gameScript.GetMines().Remove(collider.gameObject.transform.position);
            gameScript.GetTraps().Remove(collider.gameObject);

            GameObject.Destroy(collider.gameObject);
        }

        else if (collider.CompareTag("gunAvoided")) // past gun
        {
            HandleAchievement(AchievementNames.AvoidedWeapon);
        }
        else if (collider.CompareTag("mirrorAvoided")) // past mirror
        {
            HandleAchievement(AchievementNames.AvoidedMirror);
        }
        else if (collider.CompareTag("pikeAvoided")) // past pike
        {
            HandleAchievement(AchievementNames.AvoidedPike);
        }
        else if (collider.CompareTag("setSpeedToNormal")) // back to normal speed
        {
            // Sets a fixed 0.03 (animation 1.5), regardless of the speed set in Awake. Leaving a
            // spider net afterwards restores the Awake value instead.
            VampireSpeed = 0.03f;
            float animSpeed = VampireSpeed / 0.02f;
            SetAnimationSpeed(animSpeed);
        }
        else if (collider.CompareTag("tutorial")) // tutorial window
        {
            gameScript.ShowTutorialWindow(collider);
        }
        else if (colliderName == "homeColider")
        {
            Home();
        }
    }

    /// <summary>
    /// Does nothing in tutorial levels. Otherwise it records the achievement on the current profile
    /// and shows it only the first time, so repeats are silent.
    /// </summary>
    public void HandleAchievement(AchievementNames achievementName)
    {
        if (!gameScript.IsTutorial())
        {
            Profile profile = ProfileProvider.CurrentProfile();
            if (!profile.Achievements.IsAchieved(achievementName))
            {
                profile.Achievements.SetAchievement(achievementName);

                gameScript.DisplayAchievement(achievementName);
            }
        }
    }

    void OnTriggerExit(Collider collider)
    {
        if (collider.CompareTag("spiderNet"))        
        {            
            // Restores the Awake speed, even if a setSpeedToNormal trigger changed it while the
            // vampire was inside the net.
            ResetVampSpeed();
            return;
        }
    }

    private void Home()
    {
        gameScript.VampireHome(this);

        GameObject.Destroy(gameObject);
    }

    public void DieInPain()
    {
        // Unity's overloaded equality makes this true once the object has been destroyed; dying
        // guards against a second lethal trigger before the delayed destroy.
        if (this == null || dying)
        {
            return;
        }
        dying = true;

        SkinnedMeshRenderer skinnedMeshRenderer = GetComponentInChildren<SkinnedMeshRenderer>();
        // Hiding the mesh and stopping movement make the vampire vanish at once, although the
        // object lives 0.1 seconds longer.
        skinnedMeshRenderer.enabled = false;

        SetMovementEnabled(false);

        AudioClip sound = GameLogicCommon.GetRandomSound(screamSounds);
        float pitch = UnityEngine.Random.Range(1.3f, 1.8f);
        PlaySound(transform.position, sound, pitch);

        Instantiate(LightHitParticleEffect, transform.position, Quaternion.identity);

        gameScript.VampireDied(this);

        GameObject.Destroy(gameObject, 0.1f);
    }

    private void PlaySound(Vector3 position, AudioClip sound, float pitch)
    {
        // The sound plays on a separate object, so the scream outlives the vampire, which is
        // destroyed 0.1 seconds later; that object is destroyed after 10 seconds.
        GameObject gameObject = new GameObject();
        GameObject.Destroy(gameObject, 10);

        gameObject.transform.position = position;
        gameObject.AddComponent(typeof(AudioSource));
        gameObject.audio.volume = gameScript.SfxVolume();
        gameObject.audio.dopplerLevel = 0.0f;
        gameObject.audio.pitch = pitch;        
        gameObject.audio.PlayOneShot(sound);
        gameObject.audio.rolloffMode = AudioRolloffMode.Linear;
        gameObject.audio.maxDistance = 500f;
    }

    private void ResetNodeNavigation()
    {
        // The early returns leave centralWP and goalWP unchanged when the node or its waypoints
        // are not registered with the controller.
        if (currentMazeNode == null)
        {
            return;
        }

        Dictionary<Transform, Transform> nodeCentralWaypoints = gameScript.GetNodeCentralWaypoints();

        if (nodeCentralWaypoints.ContainsKey(currentMazeNode))
        {
            centralWP = nodeCentralWaypoints[currentMazeNode];
        }
        else
        {
            return;
        }

        Transform[] waypoints;
        Dictionary<Transform, Transform[]> nodeWaypoints = gameScript.GetNodeWaypoints();
        if (nodeWaypoints.ContainsKey(currentMazeNode))
        {
            waypoints = nodeWaypoints[currentMazeNode];
        }
        else
        {
            return;
        }

        float closestDistance = float.MaxValue;
        int closestIndex = -1;

        for (int i = 0; i < waypoints.Length; i++)
        {
            // The waypoint nearest by squared distance is treated as the entry and is excluded as
            // an exit.
            float sqrDistance = (waypoints[i].position - transform.position).sqrMagnitude;
            if (sqrDistance < closestDistance)
            {
                closestDistance = sqrDistance;
                closestIndex = i;
            }
        }

        if (closestIndex == -1)
        {
            return;
        }

        Transform closestWaypoint = waypoints[closestIndex];

        // Cleared first, so if no exit is found below, goalWP stays null and FixedUpdate halts the
        // vampire.
        goalWP = null;
        int goalIndex = -1;

        switch (vampireType)
        {
            case VampireType.RandomMove:
                if (waypoints.Length < 2)
                {
                    break;
                }
                // Integer Range excludes its upper bound, so this draws one of Length - 1 values,
                // and the shift skips the entry. Example: with 4 waypoints and entry 1, draws 0, 1
                // and 2 map to 0, 2 and 3.
                goalIndex = UnityEngine.Random.Range(0, waypoints.Length - 1);
                if (goalIndex >= closestIndex)
                {
                    ++goalIndex;
                }
                break;

            case VampireType.TurnRight:
                float rightMost = float.MinValue;
                // Turns the entry waypoint to face the centre, so its local +x points to the
                // vampire's right, and the largest local x is the rightmost exit. The rotation
                // stays on the shared waypoint transform.
                closestWaypoint.LookAt(centralWP);
                for (int i = 0; i < waypoints.Length; ++i)
                {
                    if (i == closestIndex)
                    {
                        continue;
                    }

                    Vector3 localwp = closestWaypoint.InverseTransformPoint(waypoints[i].position);
                    if (localwp.x > rightMost)
                    {
                        rightMost = localwp.x;
                        goalIndex = i;
                    }
                }
                break;

            case VampireType.TurnLeft:
                // Mirror image of TurnRight: the smallest local x is the leftmost exit.
                float leftMost = float.MaxValue;
                closestWaypoint.LookAt(centralWP);
                for (int i = 0; i < waypoints.Length; ++i)
                {
                    if (i == closestIndex)
                    {
                        continue;
                    }

                    Vector3 localwp = closestWaypoint.InverseTransformPoint(waypoints[i].position);
                    if (localwp.x < leftMost)
                    {
                        leftMost = localwp.x;
                        goalIndex = i;
                    }
                }
                break;
        }

        if (goalIndex == -1)
        {
            return;
        }

        goalWP = waypoints[goalIndex];

        // Set only once an exit exists, so the vampire passes the centre again before heading out.
        beenInCenter = false;
    }

    // OnCollisionEnter is called when this collider/rigidbody has begun
    // touching another rigidbody/collider.
    void OnCollisionEnter(Collision collision)
    {
        // Takes the maze node to be the transform two levels above the touched collider.
        Transform touchedMazeNode = collision.transform.parent.parent;

        if (touchedMazeNode != currentMazeNode)
        {
            // A node change is accepted only after the centre or on first contact, so brushing a
            // neighbouring tile while entering keeps the current route.
            if (beenInCenter || currentMazeNode == null)
            {
                currentMazeNode = touchedMazeNode;
                ResetNodeNavigation();
            }
        }
    }

    public enum VampireType
    {
        RandomMove,
        TurnRight,
        TurnLeft
    }
}
