/*
 * Lets a vampire queen destroy traps that enter her trigger collider. OnTriggerEnter passes the
 * collider's parent object to DestroyTrap, which acts only if the game logic's trap set contains
 * it. Destroying a trap draws a short beam from a bone on the queen's model, plays the attached
 * sound, spawns an explosion and removes mines from the mine table by position. Outside tutorials
 * it also counts each destroyed trap toward the ten-trap achievement.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


    public class TrapDestroyerScript : MonoBehaviour
    {
		private IGameLogic gameScript;
		public GameObject TrapExplosionEffect;
		public GameObject BeamObject;
		
		private Transform eyePosition;
		
    	void Awake()
		{
			this.gameScript = GameLogicCommon.GetGameScript();
			// The path runs through the parent's model hierarchy, so a renamed bone makes Find
			// return null and every later use of eyePosition throws.
			this.eyePosition = transform.parent.Find("Vampire_queen_walk/Bone04/Bone05/Bone06/Bone07/BeamCaster");
		}				
		
    	void OnTriggerEnter(Collider collider) 
		{
			// Trap colliders sit on a child object; the trap registered with the game logic is the
			// collider's parent. A collider without a parent is no trap.
			if (collider.transform.parent == null)
				return;
			GameObject gameObject = collider.transform.parent.gameObject;
			DestroyTrap(gameObject);
		}

		
		void DestroyTrap(GameObject trap)
		{
			HashSet<GameObject> traps = this.gameScript.GetTraps();
			if (!traps.Contains(trap))
				return;
			
			float distance = Vector3.Distance(trap.transform.position, this.eyePosition.position);
			
			Vector3 beamCentre = (this.eyePosition.position + trap.transform.position)*0.5f;			
			GameObject laser = Instantiate(this.BeamObject, beamCentre, Quaternion.LookRotation(trap.transform.position - eyePosition.position)) as GameObject;
			// The beam sits at the midpoint, faces the trap and has z scale equal to the distance:
			// for a trap 4 units away, a mesh one unit long along z spans eye to trap.
			laser.transform.localScale = new Vector3(0.1f,0.1f,distance);
		
			this.audio.Play ();
			Destroy(laser, 0.2f);
			
			if (trap.tag == "mine")	
				{
				this.gameScript.GetMines().Remove(trap.transform.position);
				}
			
			Instantiate(this.TrapExplosionEffect, trap.transform.position, Quaternion.identity);
			traps.Remove(trap);
			Destroy (trap);
			
			if (!this.gameScript.IsTutorial())
				{
				// achievement			
				Profile profile = ProfileProvider.CurrentProfile();
				profile.TotalDestroyedWeapons++;				
			
				if (profile.TotalDestroyedWeapons >= 10 && !profile.Achievements.IsAchieved(AchievementNames.QueenDestroysWeapons10)) 
					{	
					profile.Achievements.SetAchievement(AchievementNames.QueenDestroysWeapons10);		
					gameScript.DisplayAchievement(AchievementNames.QueenDestroysWeapons10);
					}	
				}
		}

	}
