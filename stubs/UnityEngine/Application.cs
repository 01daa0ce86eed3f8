// Stand-in for the Unity engine (UnityEngine): Application. Levels are the scenes the host registered
// (Engine.RegisterScene); a load happens at the end of the frame. Quit and OpenURL print a line; the
// platform (Android unless the host says otherwise) and system language are set by the host.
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
		public static string loadedLevelName { get { return Engine.loadedLevelName; } }

		public static void LoadLevel(int index) { Engine.RequestLoad(index, index.ToString()); }
		public static void LoadLevel(string name) { Engine.RequestLoad(Engine.SceneIndex(name), name); }
		public static AsyncOperation LoadLevelAsync(string levelName) { return Engine.RequestLoad(Engine.SceneIndex(levelName), levelName); }

		public static void Quit()
		{
			Messages.SendToAll("OnApplicationQuit", null);
			Engine.Print("quit");
			Engine.quitRequested = true;
		}

		public static void OpenURL(string url) { Engine.Print("url: " + url); }

		// ---- the host's side ----

		public static void SetPlatform(RuntimePlatform p) { s_Platform = p; }
		public static void SetSystemLanguage(SystemLanguage l) { s_Language = l; }

		internal static void ResetState()
		{
			s_Platform = RuntimePlatform.Android;
			s_Language = SystemLanguage.English;
		}
	}
}
