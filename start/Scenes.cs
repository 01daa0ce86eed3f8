// The game's two scenes, built in code as the engine files held them: the splash, and the main
// scene that FadingSplash loads by name. Art is blank placeholders with names and sizes.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
	public const int GuiLayer = 8, ObstacleLayer = 9, MagicBoxLayer = 10;

	public static void Register()
	{
		Engine.SetLayerName(GuiLayer, "GUI");
		Engine.SetLayerName(ObstacleLayer, "Obstacle");
		Engine.SetLayerName(MagicBoxLayer, "MagicBox");
		Engine.RegisterScene("splash", () => { BuildSplash(); Serialize(); });
		Engine.RegisterScene("tribot", () => { new MainScene().Build(); Serialize(); });
	}

	// Every object a builder makes, so that the end of the build can give their serialized fields
	// the values a scene file would: Unity never leaves a serialized array, list, string or
	// [Serializable] class field null.
	static readonly List<GameObject> built = new List<GameObject>();

	static void Serialize()
	{
		foreach (GameObject go in built)
			if (go != null)
				foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
					FillDefaults(mb, 0);
		built.Clear();
	}

	static void FillDefaults(object o, int depth)
	{
		if (depth > 6) return;
		for (Type t = o.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
		{
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (f.IsInitOnly || f.IsNotSerialized || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)) continue;
				Type ft = f.FieldType;
				object v = f.GetValue(o);
				if (ft == typeof(string))
				{
					if (v == null) f.SetValue(o, "");
				}
				else if (ft.IsArray)
				{
					if (v == null && ft.GetArrayRank() == 1) f.SetValue(o, Array.CreateInstance(ft.GetElementType(), 0));
				}
				else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
				{
					if (v == null) f.SetValue(o, Activator.CreateInstance(ft));
				}
				else if (ft.IsClass && !ft.IsAbstract && ft.IsSerializable && !typeof(UnityEngine.Object).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
				{
					if (v == null) f.SetValue(o, v = Activator.CreateInstance(ft));
					FillDefaults(v, depth + 1);
				}
			}
		}
	}

	static void BuildSplash()
	{
		UIPanel panel = UiRoot("Splash UI Root", out Camera cam);
		UISprite splash = Sprite("splash", panel.transform, "splash", 1024, 768);
		splash.atlas = Atlas(("splash", 1024, 768));
		splash.spriteName = "splash";
		UIStretch stretch = splash.gameObject.AddComponent<UIStretch>();
		stretch.uiCamera = cam;
		stretch.style = UIStretch.Style.Both;
		splash.gameObject.AddComponent<FadingSplash>();

		// Menu music, made once here: BGM keeps it alive across loads; the music VolumeControl follows the option.
		GameObject bgm = Obj("BGM");
		bgm.AddComponent<BGM>();
		AudioSource music = bgm.AddComponent<AudioSource>();
		music.clip = Clip("music desert", 120);
		music.loop = true;
		music.playOnAwake = true;
		VolumeControl musicControl = bgm.AddComponent<VolumeControl>();
		musicControl.soundType = VolumeControl.SoundType.Music;
		musicControl.sourcesToConsider = new[] { music };
		AudioSource noise = bgm.AddComponent<AudioSource>();
		noise.clip = Clip("radio static", 10);
		noise.loop = true;
		noise.volume = 0;
		noise.playOnAwake = true;
		VolumeControl staticControl = bgm.AddComponent<VolumeControl>();
		staticControl.soundType = VolumeControl.SoundType.Music;
		staticControl.sourcesToConsider = new[] { noise };
		staticControl.SetVolume(0, true);
		MusicManager mm = bgm.AddComponent<MusicManager>();
		mm.musicControl = musicControl;
		mm.staticControl = staticControl;
		TileGenerator.TileTheme[] themes = { TileGenerator.TileTheme.Desert, TileGenerator.TileTheme.Jungle,
			TileGenerator.TileTheme.Concrete, TileGenerator.TileTheme.Metal, TileGenerator.TileTheme.Rail };
		mm.songsByTheme = new MusicManager.MusicAndTheme[themes.Length];
		for (int i = 0; i < themes.Length; i++)
			mm.songsByTheme[i] = new MusicManager.MusicAndTheme { theme = themes[i], music = Clip("music " + themes[i].ToString().ToLower(), 120) };
	}

	// ---- helpers shared by the scene files ----

	public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
	{
		GameObject go = new GameObject(name);
		built.Add(go);
		if (parent != null)
		{
			go.layer = parent.gameObject.layer;
			go.transform.parent = parent;
		}
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	/// <summary>A UI root with its orthographic camera (UICamera) and a panel, on the GUI layer.</summary>
	public static UIPanel UiRoot(string name, out Camera cam, float depth = 10)
	{
		// Far from the road, so the world's bodies never touch the UI's colliders.
		GameObject root = Obj(name, null, 1000);
		root.layer = GuiLayer;
		UIRoot r = root.AddComponent<UIRoot>();
		r.automatic = false;
		r.manualHeight = 720;
		GameObject camObj = Obj("Camera", root.transform);
		cam = camObj.AddComponent<Camera>();
		cam.orthographic = true;
		cam.orthographicSize = 1;
		cam.depth = depth;
		cam.cullingMask = 1 << GuiLayer;
		cam.nearClipPlane = -10;
		cam.farClipPlane = 10;
		UICamera ui = camObj.AddComponent<UICamera>();
		ui.eventReceiverMask = 1 << GuiLayer;
		// Return and the controller's A reach the selected button through UICameraCommands.
		ui.submitKey0 = KeyCode.None;
		ui.submitKey1 = KeyCode.None;
		GameObject panel = Obj("Panel", camObj.transform);
		return panel.AddComponent<UIPanel>();
	}

	public static UIAtlas Atlas(params (string name, int w, int h)[] sprites)
	{
		GameObject go = Obj("atlas");
		UIAtlas atlas = go.AddComponent<UIAtlas>();
		foreach (var s in sprites)
		{
			UIAtlas.Sprite sp = new UIAtlas.Sprite();
			sp.name = s.name;
			sp.outer = new Rect(0, 0, s.w, s.h);
			sp.inner = new Rect(0, 0, s.w, s.h);
			atlas.spriteList.Add(sp);
		}
		Engine.MakePrefab(go);
		return atlas;
	}

	public static UILabel Label(string name, Transform parent, string text, float x = 0, float y = 0)
	{
		GameObject go = Obj(name, parent, x, y);
		go.transform.localScale = new Vector3(30, 30, 1);
		UILabel label = go.AddComponent<UILabel>();
		label.font = Font;
		label.text = text;
		return label;
	}

	static UIFont font;
	public static UIFont Font
	{
		get
		{
			if (font == null)
			{
				GameObject go = Obj("font");
				font = go.AddComponent<UIFont>();
				Engine.MakePrefab(go);
			}
			return font;
		}
	}

	public static UISprite Sprite(string name, Transform parent, string sprite, float w = 50, float h = 50, float x = 0, float y = 0)
	{
		GameObject go = Obj(name, parent, x, y);
		go.transform.localScale = new Vector3(w, h, 1);
		UISprite s = go.AddComponent<UISprite>();
		s.spriteName = sprite;
		return s;
	}

	/// <summary>A tappable widget: a box collider on the GUI layer and an NGUI button.</summary>
	public static GameObject Button(string name, Transform parent, float x = 0, float y = 0, string text = null)
	{
		GameObject go = Obj(name, parent, x, y);
		go.layer = GuiLayer;
		BoxCollider c = go.AddComponent<BoxCollider>();
		c.size = new Vector3(120, 50, 1);
		go.AddComponent<UIButton>();
		if (text != null) Label("Label", go.transform, text);
		return go;
	}

	/// <summary>A button whose click sends functionName to target.</summary>
	public static GameObject MessageButton(string name, Transform parent, GameObject target, string functionName, float x = 0, float y = 0, string text = null)
	{
		GameObject go = Button(name, parent, x, y, text);
		UIButtonMessage m = go.AddComponent<UIButtonMessage>();
		m.target = target;
		m.functionName = functionName;
		return go;
	}

	/// <summary>
	/// A toggle: every OnClick it receives (from a tap or a SendMessage("OnClick")) plays the
	/// target's tween the other way, showing (activating) or hiding (deactivating) the target, as
	/// the scene's tween buttons did. The target starts hidden.
	/// </summary>
	public static UIButtonTween Toggle(GameObject go, GameObject target)
	{
		if (target.GetComponent<UITweener>() == null)
		{
			TweenAlpha t = target.AddComponent<TweenAlpha>();
			t.from = 0;
			t.to = 1;
			t.duration = 0.2f;
			t.enabled = false;
		}
		UIButtonTween bt = go.AddComponent<UIButtonTween>();
		bt.tweenTarget = target;
		bt.playDirection = AnimationOrTween.Direction.Toggle;
		bt.ifDisabledOnPlay = AnimationOrTween.EnableCondition.EnableThenPlay;
		bt.disableWhenFinished = AnimationOrTween.DisableCondition.DisableAfterReverse;
		target.SetActive(false);
		return bt;
	}

	static readonly Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();
	public static AudioClip Clip(string name, float length = 1)
	{
		AudioClip c;
		if (!clips.TryGetValue(name, out c) || c == null)
			clips[name] = c = new AudioClip(name, length);
		return c;
	}

	public static AnimationCurve Linear() { return AnimationCurve.Linear(0, 0, 1, 1); }
	public static AnimationCurve Ease() { return AnimationCurve.EaseInOut(0, 0, 1, 1); }

	public static GameObject Prefab(GameObject go)
	{
		Engine.MakePrefab(go);
		return go;
	}
}
