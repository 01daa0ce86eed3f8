/*
 * Plays named one-shot sounds through a fixed pool of AudioSources on a single persistent
 * instance. Keys map to clips. Each play takes a source from the queue, and a coroutine returns it
 * after the clip has run, scaled by a relative duration. A name already played this frame is
 * skipped, and that list is cleared each Update.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoundTable : MonoBehaviour 
{
	public static SoundTable instance;
	
	public int soundPoolSize = 10;
	
	[System.Serializable]
	public class _TableItem
	{
		public string key;
		public AudioClip sound;
	}
	
	public _TableItem[] table;
	Dictionary<string, AudioClip> sounds;
	
	Queue<AudioSource> sources;
	
	List<string> playingThisFrame;
	
	/// <summary>
	/// The first instance survives scene loads; any later one destroys its game object and skips
	/// setup.
	/// </summary>
	bool CheckSingleton()
	{
		if (instance == null)
		{
			instance = this;
			DontDestroyOnLoad(this);
			return true;
		}
		else
		{
			if (instance != this) Destroy(gameObject);
		}
		
		return false;
	}
	
	void OnEnable()
	{
		if (!CheckSingleton()) return;
	
		sounds = new Dictionary<string, AudioClip>();
		foreach(_TableItem pair in table)
		{
			sounds[pair.key] = pair.sound;
		}
		
		sources = new Queue<AudioSource>();
		
		for(int i = 0; i < soundPoolSize; ++i)
		{
			// The pool size caps overlapping sounds; further plays are dropped with a warning
			// until a source returns.
			AudioSource source = gameObject.AddComponent<AudioSource>();
			sources.Enqueue(source);
		}
		
		playingThisFrame = new List<string>();
	}
	
	IEnumerator PlaySoundCR(AudioSource source, AudioClip clip, float duration)
	{
		source.PlayOneShot(clip);
		
		// Duration is a fraction of clip length: 0.5 on a 2 s clip stops after 1 s.
		yield return new WaitForSeconds(duration * clip.length);
		source.Stop();
		
		sources.Enqueue(source);
	}
	
	void PlaySound_instance(string name, bool onePerFrame = true, float duration = 1f)
	{
		if (sources.Count == 0)
		{
			Debug.LogWarning("[SoundTable:PlaySound] No available sources to play sound " + name + "!)");
			return;
		}
	
		if (!sounds.ContainsKey(name))
		{
			Debug.LogError("[SoundTable:PlaySound] No sound clip found with key " + name + "!)");
			return;
		}
	
		if (onePerFrame)
		{
			if (playingThisFrame.Contains(name))
			{
				return;
			}
			else
			{
				playingThisFrame.Add(name);
			}
		}
		
		AudioSource source = sources.Dequeue();
		AudioClip clip = sounds[name];
		// A key with no clip hands its source straight back.
		if (clip)
		{
			StartCoroutine(PlaySoundCR(source, clip, duration));
		}
		else sources.Enqueue(source);
	}
	
	public static void PlaySound(string name)
	{
		// Static calls need an instance that has already been enabled.
		instance.PlaySound_instance(name);
	}
	
	public static void PlaySound(string name, float relativeDuration)
	{
		instance.PlaySound_instance(name, true, relativeDuration);
	}
	
	void Update()
	{
		playingThisFrame.Clear();
	}
}
