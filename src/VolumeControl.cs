/*
 * Eases a set of AudioSources toward a target volume, or toward zero while muted. It uses real
 * time, so it works at any time scale. Mute, UnMute and SetVolume only mark the control for
 * easing, or set the sources at once when immediate is passed. UpdateVolumes applies the player's
 * sound and music settings to every active control and to NGUI's sound volume.
 */
using UnityEngine;

public class VolumeControl : MonoBehaviour {
	
	public enum SoundType
	{
		Sound,
		Music,
		None
	};
	
	public SoundType soundType;
	public float damping = 10;
	public AudioSource[] sourcesToConsider;
	
	[HideInInspector]
	public bool muted = false;
	
	[SerializeField]
	float volume = 1;
	
	float oldVolume;
	
	AudioSource[] audios;
	
	// Use this for initialization
	void Start () {
		if (sourcesToConsider == null || sourcesToConsider.Length == 0) {
			// With no sources listed, every AudioSource on this object is controlled.
			audios = GetComponents<AudioSource> ();
		} else
			audios = sourcesToConsider;
	}
	
	bool updating = false;
	bool first = true;
	float lastRealTime = -1;
	
	public static void UpdateVolumes(bool immediate = false)
	{
		GameObject[] objects = (GameObject[]) GameObject.FindObjectsOfType(typeof(GameObject));
		foreach(GameObject obj in objects)
		{
			// Starting only from root objects finds each control once, since
			// GetComponentsInChildren covers the descendants; controls of type None are left
			// alone.
			if (obj.transform.parent != null) continue;
			
			VolumeControl[] volumeControls = obj.GetComponentsInChildren<VolumeControl>();
			foreach(VolumeControl volumeControl in volumeControls)
			{
				if (volumeControl.soundType == VolumeControl.SoundType.Sound)
				{
					if (PlayerInventory.soundEnabled) volumeControl.UnMute(immediate);
					else volumeControl.Mute(immediate);
				}
				else if (volumeControl.soundType == VolumeControl.SoundType.Music)
				{
					if (PlayerInventory.musicEnabled) volumeControl.UnMute(immediate);
					else volumeControl.Mute(immediate);
				}
			}
		}
		
		if (PlayerInventory.soundEnabled) NGUITools.soundVolume = 1f;
		else NGUITools.soundVolume = 0f;
	}
	
	public void Mute(bool immediate = false)
	{
		if (immediate) SetSourceVolumes(0f);
		// The target volume is kept, so UnMute restores it, and a SetVolume made while muted is
		// heard only after unmuting.
		muted = true;
		updating = true;
	}
	
	public void UnMute(bool immediate = false)
	{
		if (immediate) SetSourceVolumes(volume);
		muted = false;
		updating = true;
	}
	
	public void SetVolume(float volume, bool immediate = false)
	{
		if (immediate) SetSourceVolumes(volume);
		this.volume = volume;
		updating = true;
	}
	
	// Immediate changes go to every source this control handles, even before Start.
	void SetSourceVolumes(float toVolume)
	{
		if (audios == null) Start();
		foreach (AudioSource source in audios) source.volume = toVolume;
	}
	
	/// <summary>
	/// Returns the target volume, not the sources' current level.
	/// </summary>
	public float GetVolume()
	{
		return volume;
	}
	
	void OnEnable()
	{
		lastRealTime = Time.realtimeSinceStartup;
	}
	
	void Update()
	{
		float deltaTime = Time.realtimeSinceStartup - lastRealTime;
		lastRealTime = Time.realtimeSinceStartup;
		
		if (updating)
		{
			updating = false;
			
			foreach(AudioSource audio in audios)
			{
			
				float toVolume;
				if (muted)
					toVolume = 0f;
				else
					toVolume = volume;
			
				// Closes damping × deltaTime of the gap each frame, for example 10 × 0.016 = 16%,
				// and keeps easing until every source is within 0.0001.
				audio.volume = Mathf.Lerp(audio.volume, toVolume, damping * deltaTime);
				
				if (Mathf.Abs(toVolume - audio.volume) > 0.0001f)
					updating = true;
				
			}
		}


	}
}
