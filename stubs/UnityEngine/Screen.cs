// Stand-in for the Unity engine (UnityEngine): Screen, 1280x720 unless the host resizes it with
// SetResolution. The orientation follows the shape of the screen unless the game sets it.
namespace UnityEngine
{
	public static class Screen
	{
		static int s_Width = 1280;
		static int s_Height = 720;
		static ScreenOrientation? s_Orientation;

		public static int width { get { return s_Width; } }
		public static int height { get { return s_Height; } }
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

		public static ScreenOrientation orientation
		{
			get { return s_Orientation ?? (s_Width < s_Height ? ScreenOrientation.Portrait : ScreenOrientation.LandscapeLeft); }
			set { s_Orientation = value; }
		}

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			s_Width = width;
			s_Height = height;
		}

		internal static void ResetState()
		{
			s_Width = 1280;
			s_Height = 720;
			s_Orientation = null;
			sleepTimeout = SleepTimeout.SystemSetting;
		}
	}
}
