/*
 * Keeps a movie state that starts as finished, and on Start sizes a square area from the screen
 * width and centres it vertically.
 */
using UnityEngine;

public class MoviePlayer : MonoBehaviour 	
{
	public enum MovieState {unplayed, playing, paused, finished}
	
	private float  _moviePosition;
	public MovieState CurrentState;
	private int xSize;
	private int ySize;
	private int offsetX;
	private int offsetY;
	
	// Use this for initialization
	void  Start ()
	{
		CurrentState = MovieState.finished;
		xSize = Screen.width;
		ySize = Screen.width;

		offsetY = (Screen.height - ySize)/2;
	}
}
