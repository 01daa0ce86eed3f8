// Stand-in for the Unity engine (UnityEngine): Time. The engine's frame loop advances it by a fixed frame
// time (Engine.FrameTime); deltaTime and time are scaled by timeScale, realtimeSinceStartup is not.
namespace UnityEngine
{
	public static class Time
	{
		internal static double s_Time;
		internal static double s_RealTime;
		internal static float s_DeltaTime;
		internal static int s_FrameCount;
		static float s_TimeScale = 1f;

		public static float deltaTime { get { return s_DeltaTime; } }
		public static float time { get { return (float)s_Time; } }
		public static float realtimeSinceStartup { get { return (float)s_RealTime; } }
		public static int frameCount { get { return s_FrameCount; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;

		public static float timeScale
		{
			get { return s_TimeScale; }
			set { s_TimeScale = value < 0f ? 0f : value; }
		}

		internal static void Advance(float frameTime)
		{
			s_FrameCount++;
			s_RealTime += frameTime;
			s_DeltaTime = frameTime * s_TimeScale;
			s_Time += s_DeltaTime;
		}

		internal static void Reset()
		{
			s_Time = s_RealTime = 0;
			s_DeltaTime = 0f;
			s_FrameCount = 0;
			s_TimeScale = 1f;
			fixedDeltaTime = 0.02f;
		}
	}
}
