// Stand-in for the Unity engine (UnityEngine): Application. Levels are the scenes the host registered
// (Engine.RegisterScene); a load happens at the end of the frame. Quit and OpenURL print a line; the
// platform is Android, and the system language is set by the host.
namespace UnityEngine
{
	public static class Application
	{
		static RuntimePlatform s_Platform = RuntimePlatform.Android;
		static SystemLanguage s_Language = SystemLanguage.English;

		public static RuntimePlatform platform { get { return s_Platform; } }
		public static bool isEditor { get { return false; } }
		public static SystemLanguage systemLanguage { get { return s_Language; } }

		public static int loadedLevel { get { return Engine.loadedLevel; } }

		public static void LoadLevel(int index) { Engine.RequestLoad(index); }
		public static AsyncOperation LoadLevelAsync(string levelName) { return Engine.RequestLoad(Engine.SceneIndex(levelName)); }

		public static void Quit()
		{
			Engine.Print("quit");
			Engine.quitRequested = true;
		}

		public static void OpenURL(string url) { Engine.Print("url: " + url); }

		// ---- the host's side ----

		public static void SetSystemLanguage(SystemLanguage l) { s_Language = l; }

		internal static void ResetState()
		{
			s_Platform = RuntimePlatform.Android;
			s_Language = SystemLanguage.English;
		}
	}
}
