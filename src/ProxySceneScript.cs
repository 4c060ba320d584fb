/*
 * Forces a garbage collection on start and draws a centred loading texture in the scaled GUI
 * space; once GameLogicCommon.SceneToLoadInProxyLevel is set, Update loads that scene.
 */
using UnityEngine;

public class ProxySceneScript : MonoBehaviour
{

	public Texture2D loadingTexture;
	
	void Start ()
	{
		System.GC.Collect();
	}

	void OnGUI ()
	{
		GUI.matrix = GUIScale.Matrix ();
		float realWidth = GUIScale.RealScreenWidth ();
		float realHeight = GUIScale.RealScreenHeight ();
		Rect txtRect = new Rect (realWidth / 2 - loadingTexture.width / 2, realHeight / 2 - loadingTexture.height / 2, loadingTexture.width, loadingTexture.height);
		GUI.DrawTexture (txtRect, loadingTexture);
	}

	void Update ()
	{
		string lvlToLoad = GameLogicCommon.SceneToLoadInProxyLevel;
		if (lvlToLoad != null) {
			Application.LoadLevel(lvlToLoad);
		}
	}

}
