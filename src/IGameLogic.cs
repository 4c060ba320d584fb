/*
 * Contract through which a vampire talks to its level controller. VampireScript fetches an
 * implementation in Awake and reports home arrivals, deaths and grail pickups to it. It also reads
 * waypoint maps, trap and mine sets, tutorial state and sound volume from it.
 */
using System.Collections.Generic;
using UnityEngine;

// Interface for game logic to support many variants of in-game controller
public interface IGameLogic
{
    void VampireHome(VampireScript vamp);

    void VampireDied(VampireScript vamp);

    void SetPickedGrail();

    void RotateNode(Transform mazeNodeTransform);

    void DisplayAchievement(AchievementNames achievement);

    Dictionary<Transform, Transform[]> GetNodeWaypoints();

    Dictionary<Transform, Transform> GetNodeCentralWaypoints();

    HashSet<GameObject> GetTraps();

    HashSet<Vector3> GetMines();

    HashSet<VampireScript> GetVampires();

    float GetCurrentLevelTime();

    bool IsPause();

    bool IsTutorial();

    void ShowTutorialWindow(Collider collider);

    float SfxVolume();
}
