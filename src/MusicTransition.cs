using UnityEngine;

public class MusicTransition : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Any scene with this component switches the jukebox from intro music to the game
		// playlist.
		MusicJukeboxScript.IsIntroScreen = false;
	}
}
