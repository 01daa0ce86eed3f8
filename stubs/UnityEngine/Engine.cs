// Stand-in for the Unity engine (UnityEngine): the host's side of the engine (not a Unity API). The host
// registers scene builders, runs frames, makes prefab assets, and reads every line of output through Print.
// A frame: time and input advance, MOGA events arrive, Start runs for new scripts, physics, Update,
// coroutines, LateUpdate, rendering, sounds, then destroys and a pending scene load.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static partial class Engine
	{
		public static Action<string> Print = Console.WriteLine;
		public const float FrameTime = 1f / 30f;
		public static bool quitRequested;

		static List<KeyValuePair<string, Action>> s_Scenes = new List<KeyValuePair<string, Action>>();
		static int s_PendingLevel = -1;
		static List<AsyncOperation> s_PendingOps = new List<AsyncOperation>();
		static int s_LoadedLevel;
		static string[] s_LayerNames = new string[32];

		static Engine() { DefaultLayers(); }

		// Scene index = registration order.
		public static void RegisterScene(string name, Action build)
		{
			s_Scenes.Add(new KeyValuePair<string, Action>(name, build));
		}

		public static IEnumerable<GameObject> Objects { get { return LiveGameObjects(); } }

		public static void Step()
		{
			Time.Advance(FrameTime);
			Input.BeginFrame();
			MogaDevice.Deliver();
			RunStarts();
			Physics.Simulate();
			MonoBehaviour[] updaters = s_Updaters.ToArray();
			foreach (MonoBehaviour mb in updaters)
			{
				if (mb.m_EnabledNotified && mb.m_Started && !mb.m_Destroyed) Messages.Call(mb, mb.m_Methods.UpdateFn);
			}
			Coroutines.Run();
			MonoBehaviour[] lateUpdaters = s_LateUpdaters.ToArray();
			foreach (MonoBehaviour mb in lateUpdaters)
			{
				if (mb.m_EnabledNotified && mb.m_Started && !mb.m_Destroyed) Messages.Call(mb, mb.m_Methods.LateUpdateFn);
			}
			Render();
			AudioSource.UpdateAll();
			ProcessDestroys();
			if (s_PendingLevel >= 0)
			{
				LoadPendingLevel();
				// What the new scene destroys while it wakes is gone before its first frame.
				ProcessDestroys();
			}
			Compact();
		}

		// Frames until that much unscaled time has passed (30 a second), or the game quits.
		public static void Run(float seconds)
		{
			int frames = (int)Math.Round(seconds / FrameTime);
			for (int i = 0; i < frames && !quitRequested; i++) Step();
		}

		static void RunStarts()
		{
			for (int i = 0; i < s_ToStart.Count; i++)
			{
				MonoBehaviour mb = s_ToStart[i];
				if (mb.m_Started || mb.m_Destroyed || !mb.m_EnabledNotified) continue;
				mb.m_Started = true;
				Messages.Call(mb, mb.m_Methods.Start, null);
			}
			s_ToStart.Clear();
		}

		// Rendering kept plain: each enabled camera's enabled behaviours get OnPreRender, then OnPostRender.
		static void Render()
		{
			foreach (Object o in FindObjectsOfType(typeof(Camera)))
			{
				Camera camera = (Camera)o;
				if (!camera.enabled) continue;
				MonoBehaviour[] behaviours = camera.GetComponents<MonoBehaviour>();
				foreach (MonoBehaviour mb in behaviours) if (mb.m_EnabledNotified && !mb.m_Destroyed) Messages.Invoke(mb, "OnPreRender", null);
				foreach (MonoBehaviour mb in behaviours) if (mb.m_EnabledNotified && !mb.m_Destroyed) Messages.Invoke(mb, "OnPostRender", null);
			}
		}

		// Sends OnApplicationPause(paused), then OnApplicationFocus(!paused), to every live object.
		public static void ApplicationPause(bool paused)
		{
			Messages.SendToAll("OnApplicationPause", paused);
			Messages.SendToAll("OnApplicationFocus", !paused);
		}

		// ---- scenes ----

		internal static int loadedLevel { get { return s_LoadedLevel; } }

		internal static int SceneIndex(string name)
		{
			for (int i = 0; i < s_Scenes.Count; i++)
			{
				if (s_Scenes[i].Key == name) return i;
			}
			return -1;
		}

		// The load happens at the end of the current frame (or of the next one, when asked between frames).
		internal static AsyncOperation RequestLoad(int index)
		{
			AsyncOperation op = new AsyncOperation();
			s_PendingLevel = index;
			s_PendingOps.Add(op);
			return op;
		}

		static void LoadPendingLevel()
		{
			int index = s_PendingLevel;
			s_PendingLevel = -1;
			List<AsyncOperation> ops = s_PendingOps;
			s_PendingOps = new List<AsyncOperation>();
			foreach (GameObject go in s_GameObjects.ToArray())
			{
				if (go.m_Destroyed || go.m_Transform.m_Parent != null) continue;
				if (go.m_IsPrefab ? go.m_SceneAsset : !go.m_DontDestroyOnLoad) DestroyNow(go);
			}
			s_DelayedDestroy.RemoveAll(p => p.Key.m_Destroyed);
			s_LoadedLevel = index;
			s_InBuilder = true;
			s_DeferWake = true;
			try { s_Scenes[index].Value(); }
			catch (Exception e) { Debug.LogException(e); }
			finally
			{
				s_InBuilder = false;
				s_DeferWake = false;
			}
			WakePending();
			foreach (AsyncOperation op in ops) op.m_Done = true;
		}

		// ---- layers ----

		static void DefaultLayers()
		{
			s_LayerNames = new string[32];
			s_LayerNames[0] = "Default";
			s_LayerNames[1] = "TransparentFX";
			s_LayerNames[2] = "Ignore Raycast";
			s_LayerNames[4] = "Water";
		}

		public static void SetLayerName(int layer, string name) { s_LayerNames[layer] = name; }

		public static int LayerIndex(string name)
		{
			for (int i = 0; i < 32; i++)
			{
				if (s_LayerNames[i] == name) return i;
			}
			return -1;
		}

		// ---- tests ----

		// Forgets everything: all objects (without messages), scenes, input, time, pending work.
		public static void Reset()
		{
			foreach (GameObject go in s_GameObjects)
			{
				go.m_Destroyed = true;
				foreach (Component c in go.m_Components) c.m_Destroyed = true;
			}
			s_GameObjects = new List<GameObject>();
			s_ByType = new Dictionary<Type, List<Component>>();
			s_Assignable = new Dictionary<Type, List<Type>>();
			s_Behaviours = new List<MonoBehaviour>();
			s_Updaters = new List<MonoBehaviour>();
			s_LateUpdaters = new List<MonoBehaviour>();
			s_ToStart = new List<MonoBehaviour>();
			s_PendingWake = new List<Component>();
			s_Pending = new HashSet<Component>(ReferenceEqualityComparer.Instance);
			s_DestroyQueue = new List<Object>();
			s_DelayedDestroy = new List<KeyValuePair<Object, double>>();
			s_DeferWake = s_InBuilder = false;
			s_Dead = 0;
			s_Scenes = new List<KeyValuePair<string, Action>>();
			s_PendingLevel = -1;
			s_PendingOps = new List<AsyncOperation>();
			s_LoadedLevel = 0;
			quitRequested = false;
			DefaultLayers();
			Coroutines.Reset();
			AudioSource.ResetAll();
			Time.Reset();
			Input.Reset();
			Application.ResetState();
			Screen.ResetState();
			PlayerPrefs.Reload();
			MogaDevice.Reset();
		}
	}
}
