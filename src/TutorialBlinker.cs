/*
 * Fades a GUIText's grey colour in and out forever: alpha rises from 0 in AlphaSteps steps, then
 * falls back, waiting BlinkingSpeed seconds per step.
 */
using UnityEngine;
using System.Collections;

public class TutorialBlinker : MonoBehaviour {
	
	private Color _color;
	private float _divisor;
	public float BlinkingSpeed = 0.02f;
	public int AlphaSteps = 20;

	
	void Awake()
	{
		this._color = new Color(0.5f,0.5f,0.5f,0);
	}
	
	void Start () {
		StartCoroutine(this.AlphaAnimation());
		// With 20 steps the divisor is 0.05, so alpha goes 0, 0.05 … 0.95 and then from 1.0 back
		// to 0.05.
		_divisor = this.AlphaSteps == 0 ? 1.0f : 1.0f / this.AlphaSteps;
		guiText.material.color = this._color;
	}
	
	IEnumerator AlphaAnimation()
    {
    	while (true)
		{
		for( int x = 0; x<this.AlphaSteps; x++ ) 
			{
			this._color = new Color(0.5f,0.5f,0.5f,this._divisor*x);
			guiText.material.color = this._color;
			yield return new WaitForSeconds(this.BlinkingSpeed);
			}
		
		for( int x = this.AlphaSteps; x>0; x-- ) 
			{
			this._color = new Color(0.5f,0.5f,0.5f,this._divisor*x);
			guiText.material.color = this._color;
			yield return new WaitForSeconds(this.BlinkingSpeed);
			}
		}

	}

}
