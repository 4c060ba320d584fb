using UnityEngine;

public class OutroScript : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		int screenHeight = Screen.height;
		int height = screenHeight;
		// Sizes a 16:9 rectangle to screen height, centred on the GUI texture's position.
		float width = (screenHeight * 16f) / 9f;
		guiTexture.pixelInset = new Rect(-width / 2f, -height / 2f, width, height);
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetMouseButtonDown(0) || Input.anyKeyDown)
		{
			Application.OpenURL("http://steamcommunity.com/sharedfiles/filedetails/?id=97055339");
			Application.Quit();
		}
	}
}
