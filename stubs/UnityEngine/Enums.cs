// Stand-in for the Unity engine (UnityEngine): the small enums and constant holders of the Unity 4 API.
namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1,
	}

	public enum RuntimePlatform
	{
		OSXPlayer = 1,
		WindowsPlayer = 2,
		OSXWebPlayer = 3,
		WindowsWebPlayer = 5,
		Android = 11,
	}

	public enum SystemLanguage
	{
		English = 10,
		Portuguese = 28,
		Spanish = 34,
	}

	public enum ScreenOrientation
	{
		Portrait = 1,
		LandscapeLeft = 3,
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}
}
