/*
 * Starts each bat animation at a random bat_rotation time of 1 to 2 seconds and a speed of 0.6 to
 * 1.4.
 */
using System.Collections.Generic;
using UnityEngine;

public class MenuBatWobbler : MonoBehaviour
{
    public List<Animation> Bats;
    void Awake()
    {
        foreach (var animation in Bats)
        {
            animation.Play();
            animation["bat_rotation"].time = Random.Range(0.1f, 0.2f) * 10; 
            animation["bat_rotation"].speed = Random.Range(0.6f, 1.4f);
        }
    }
}
