/*
 * Fires a projectile each time deltaTime seconds of level time have passed, reading the clock from
 * the game-logic component found in Awake. Each shot also plays the attached audio and animation
 * and spawns a particle burst at the same muzzle point.
 */
using UnityEngine;

public class GunScript : MonoBehaviour
{

    //particle effect
    public GameObject projectile;
    public GameObject particleEffect;
    public float deltaTime = 5;
    public float ProjectileTime = 3;
    private float lastFireTime = 0;
    private IGameLogic gameScript = null;
    void Awake()
    {
        gameScript = GameLogicCommon.GetGameScript();
    }
    
	// Update is called once per frame
	void Update ()
	{
	    float time = gameScript.GetCurrentLevelTime();
        
        // lastFireTime starts at 0, so with deltaTime 5 the first shot comes once level time
        // exceeds 5 s.
        if (time > lastFireTime + deltaTime)
        {
            lastFireTime = time;
            audio.Play();
            //instantiate projectile
            GameObject proj = Instantiate(projectile, transform.TransformPoint(0.66f, 0.55f, 0.02f), Quaternion.LookRotation(transform.forward)) as GameObject;
            var ms = proj.GetComponent<MovingObjectScript>();
            ms.LifeLen = ProjectileTime;
            ms.moveDirection = transform.right/10;
            
            //emit particles
            var obj = Instantiate(particleEffect, transform.TransformPoint(0.66f, 0.55f, 0.02f), Quaternion.LookRotation(transform.forward)) as GameObject;
            Destroy(obj, 5);
            animation.Play();
        }
	}
}
