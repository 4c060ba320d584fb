/*
 * Plain holder pairing an Image string with a Text string.
 */
using UnityEngine;
using static Localization;

public class TutorialTextItem
	{
	public string Image;
	public string Text;
	}
