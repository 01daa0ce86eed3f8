/*
 * Tells an Android phone from an Android tablet by the screen's natural shape: PORTRAIT when it is
 * taller than wide (a phone), LANDSCAPE otherwise (a tablet). On other platforms it answers
 * UNDEFINED, which is neither.
 */
using UnityEngine;

public static class AndroidNaturalOrientation {

	public const int UNDEFINED = 0;
	public const int PORTRAIT = 1;
	public const int LANDSCAPE = 2;

	public static int GetDeviceDefaultOrientation(){
		if(Application.platform != RuntimePlatform.Android) return UNDEFINED;

		return Screen.width < Screen.height ? PORTRAIT : LANDSCAPE;
	}
}
