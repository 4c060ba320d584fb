/*
 * On Awake, hides every desktop object and shows every mobile object, because isStandalone is
 * fixed to false, and deactivates everything in DisableOnAndroid. Null entries are skipped, and
 * SetActiveRecursively switches children too.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlatformDependent : MonoBehaviour {

	public List<GameObject> DesktopObjects;
	public List<GameObject> MobileObjects;
	public List<GameObject> DisableOnIOS;
	public List<GameObject> DisableOnAndroid; // any type of TRIAL on android

	// Use this for initialization
	void Awake () 
	{
		bool isStandalone = false;
		
		foreach (var desktopObject in DesktopObjects)
		{
			if (desktopObject != null)
				desktopObject.SetActiveRecursively(isStandalone);
		}
		
		foreach (var mobileObject in MobileObjects)
		{
			if (mobileObject != null)
				mobileObject.SetActiveRecursively(!isStandalone);
		}
		
		// These objects are switched off whatever the flag says.
		foreach (var androidObject in DisableOnAndroid)
		{
			if (androidObject != null)
				androidObject.SetActiveRecursively(false);
		}

	}
}
