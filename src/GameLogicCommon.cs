/*
 * Static helpers shared by the scenes: changing scene, optionally after a sound has finished,
 * finding the active game-logic component, and applying the effects of acting on a maze node.
 * Every load except a restart goes through the "Proxy" level, after the target name is stored in a
 * static field, which outlives the level change. RotateNode turns a node together with any
 * vampires standing on it, adding sound, particles, an arrow and an optional counter. SpiderNet
 * and Garlic keep at most one node holding their item: the caller passes in the node that holds it
 * now and must keep the returned node for the next call.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public static class GameLogicCommon
{
    public static string SceneToLoadInProxyLevel;
    public static string GooglePlayFull = "https://play.google.com/store/apps/details?id=com.example.crazyvampiresfull";
    
    #region Scene headling methods
    /// <summary>
    /// Loads scene through the proxy level after the sound has played
    /// </summary>
    /// <param name="sceneName">Scene to load</param>
    /// <param name="sound">Sounds to play. if null - skiped</param>
    /// <param name="volume">Volume of sound</param>
    /// <returns>Coroutine</returns>
    public static IEnumerator LoadSceneWithSound(string sceneName, AudioClip sound, float volume)
    {
        if (sound != null)
        {
            AudioSource.PlayClipAtPoint(sound, Vector3.zero, volume);
            // The extra 0.05 s lets the clip finish before the level is replaced, so a 1.2 s clip
            // waits 1.25 s.
            yield return new WaitForSeconds(sound.length + 0.05f);
        }
        SceneToLoadInProxyLevel = sceneName;
        Application.LoadLevel("Proxy");
        
    }
    /// <summary>
    /// Restarts current scene after the sound has played
    /// </summary>
    /// <param name="sound">Sounds to play. if null - skiped</param>
    /// <param name="volume">Volume of sound</param>
    /// <returns>Coroutine</returns>
    public static IEnumerator RestartScene(AudioClip sound, float volume)
    {
        if (sound != null)
        {
            AudioSource.PlayClipAtPoint(sound, Vector3.zero, volume);
            yield return new WaitForSeconds(sound.length + 0.05f);
        }
        // Reloads the current level directly by its name, without the Proxy step the other loaders
        // use.
        Application.LoadLevel(Application.loadedLevelName);
    }
    /// <summary>
    /// Loads scene immediatelly through the proxy level
    /// </summary>
    /// <param name="sceneName">Scene to load</param>
    public static void LoadScene(string sceneName)
    {
        SceneToLoadInProxyLevel = sceneName;
        Application.LoadLevel("Proxy");
        
    }

    #endregion
    
    //Scene helper methods
    public static IGameLogic GetGameScript()
    {
        // The result is null when neither object is found, or when the found object lacks the
        // expected component. "_GameInteraction" wins if both objects exist, and if it exists
        // without its component, null is returned without checking the cinematics object.
        IGameLogic gameScript = null;
        var mainObj = GameObject.Find("_GameInteraction");
        if (mainObj != null)
        {
            gameScript = mainObj.GetComponent<GameInteractionScript>();
            return gameScript;    
        }
        
        mainObj = GameObject.Find("CinematicsInteraction");
        if (mainObj!=null)
        {
            gameScript = mainObj.GetComponent<CinematicsScript>();
        }
        return gameScript;
    }
    //Object manipulation methods
    public static HashSet<GameObject> GetObjectsWithTag(string tag)
    {
        HashSet<GameObject> res = new HashSet<GameObject>(GameObject.FindGameObjectsWithTag(tag));
        return res;
    }

    public static AudioClip GetRandomSound(AudioClip[] sounds)
    {
        // A null or empty array gives null, which RotateNode treats as nothing to play.
        if (sounds == null || sounds.Length == 0) return null;

        int soundsCount = sounds.Length;
        // The integer overload excludes the upper bound, so with 3 clips the index is 0, 1 or 2.
        int index = Random.Range(0, soundsCount);
        return sounds[index];
    }

    public static void RotateNode(Transform mazeNodeTransform, AudioSource audioSource, AudioClip[] sounds,
        GameObject particleEffect, GameObject arrowObject, GameObject counterObject, string textToDisplay, HashSet<VampireScript> vampires)
    {
        AudioClip sound = GetRandomSound(sounds);
        if (sound != null)
        {
            audioSource.PlayOneShot(sound);
        }

        //stop all emmiters
        var particles = mazeNodeTransform.GetComponentsInChildren<ParticleEmitter>();
        // Emitters under the node are emptied and stopped before the turn, and are switched back
        // on only after the node and its vampires have rotated.
        foreach (var emitter in particles)
        {
            emitter.ClearParticles();
            emitter.emit = false;
        }

        // Turns the node 90 degrees about the world up axis through its own position, so it spins
        // in place; four calls bring it back to its start.
        mazeNodeTransform.RotateAround(mazeNodeTransform.position, Vector3.up, 90);
        // The burst sits 0.38 units above the node and is destroyed after 2 s; the arrow lasts 0.2
        // s and the counter 0.6 s.
        GameObject instantiatedParticles = Object.Instantiate(particleEffect, mazeNodeTransform.position + 0.38f * Vector3.up, Quaternion.identity) as GameObject;
        Object.Destroy(instantiatedParticles, 2);

        //show direction arrow
        var objArrow = Object.Instantiate(arrowObject, mazeNodeTransform.position, Quaternion.identity);
        Object.Destroy(objArrow, 0.2f);

        //show rotation counter for limited move if counter exists
        if (counterObject != null && !string.IsNullOrEmpty(textToDisplay))
        {
            // The counter appears only when both a prefab and non-empty text are given; the text
            // goes to the first TextMesh in the spawned object or its children.
            var obj = Object.Instantiate(counterObject, mazeNodeTransform.position, Quaternion.identity) as GameObject;
            obj.GetComponentInChildren<TextMesh>().text = textToDisplay;
            Object.Destroy(obj, 0.6f);
        }

        //if some vampire is on rotated node - rotate it
        foreach (var vampire in vampires)
        {
            VampireScript currentVampireScript = vampire.GetComponent<VampireScript>();
            // Only vampires whose current node is this exact transform are turned; rotating them
            // about the node centre by the same 90 degrees keeps them at the same spot on the
            // node.
            if (mazeNodeTransform == currentVampireScript.GetCurrentMazeNode())
            {
                vampire.transform.RotateAround(mazeNodeTransform.transform.position, Vector3.up, 90);
            }
        }
        //start particle emitters
        foreach (var emitter in particles)
        {
            // Each emitter is re-enabled and advanced by three one-second simulation steps, so it
            // resumes already filled rather than building up from empty.
            emitter.emit = true;
            emitter.Simulate(1);
            emitter.Simulate(1);
            emitter.Simulate(1);
        }
    }

    public static MazeNodeScript SpiderNet(Transform mazeNodeTransform, HashSet<VampireScript> vampires,
        MazeNodeScript currentSpiderNet, AudioSource audioSource, AudioClip audioClip)
    {
        //some node has spider net
        MazeNodeScript mazeNode = mazeNodeTransform.GetComponent<MazeNodeScript>();
        // Tapping the node that already holds the net removes it, yet the returned reference still
        // points at that node; setting its flag false again later only searches for a tagged child
        // to destroy.
        if (mazeNode.SpiderNet)
        {
            mazeNode.SpiderNet = false;
            foreach (var vampire in vampires)
            {
                vampire.ResetVampSpeed();
            }
        }
        else
        {
            foreach (var vampire in vampires)
            {
                vampire.ResetVampSpeed();
            }
            // The previous net is cleared before the new one is placed, so only one node holds a
            // net, and every vampire's speed is reset in both branches.
            if (currentSpiderNet != null) currentSpiderNet.SpiderNet = false;
            mazeNode.SpiderNet = true;
            currentSpiderNet = mazeNode;
            audioSource.PlayOneShot(audioClip);
        }
        return currentSpiderNet;
    }

    public static MazeNodeScript Garlic(Transform mazeNodeTransform, HashSet<VampireScript> vampires,
        MazeNodeScript currentGarlic, AudioSource audioSource, AudioClip audioClip)
    {
        MazeNodeScript maze = mazeNodeTransform.GetComponent<MazeNodeScript>();
        if (maze.Garlic)
        {
            maze.Garlic = false;
        }
        else
        {
            if (currentGarlic != null) currentGarlic.Garlic = false;
            // Vampires on this node, matched by GameObject, are gathered into a separate set
            // first, so the caller's set is fully enumerated before any DieInPain call; unlike
            // SpiderNet, no speeds are reset.
            var toDie = new HashSet<VampireScript>();
            foreach (var v in vampires)
            {
                if (v.GetCurrentMazeNode().gameObject == mazeNodeTransform.gameObject)
                    toDie.Add(v);
            }
            foreach (var v in toDie)
            {
                v.DieInPain();
            }
            maze.Garlic = true;
            currentGarlic = maze;
            audioSource.PlayOneShot(audioClip);
        }
        return currentGarlic;
    }
    
}
