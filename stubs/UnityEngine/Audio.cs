// Stand-in for the Unity engine (UnityEngine): sound as plain state. AudioClip is a named placeholder
// with a length; AudioSource knows what plays and for how long (unscaled time, as real audio), and every
// clip that starts playing prints "sound: <clip name>" through Engine.Print.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		float m_Length;

		// Host-side placeholder (Unity makes clips from assets).
		public AudioClip(string name, float length)
		{
			this.name = name;
			m_Length = length;
		}

		public float length { get { return m_Length; } }
	}

	public static class AudioSettings
	{
		public static double dspTime { get { return Time.s_RealTime; } }
	}

	public class AudioSource : Behaviour
	{
		static List<AudioSource> s_Active = new List<AudioSource>();

		AudioClip m_Clip;
		float m_Volume = 1f;
		float m_Pitch = 1f;
		bool m_Loop;
		bool m_PlayOnAwake = true;
		[NonSerialized] bool m_Playing;
		[NonSerialized] float m_Time;
		[NonSerialized] double m_ScheduledAt = -1;
		[NonSerialized] List<double> m_OneShotEnds = new List<double>();
		[NonSerialized] bool m_Tracked;

		public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
		public bool isPlaying { get { return m_Playing || m_ScheduledAt >= 0 || m_OneShotEnds.Count > 0; } }

		public float time
		{
			get { return m_Time; }
			set { m_Time = value < 0f ? 0f : value; }
		}

		public void Play()
		{
			if (m_Clip == null) return;
			if (m_Playing) m_Time = 0f;
			m_ScheduledAt = -1;
			Begin();
		}

		public void PlayScheduled(double time)
		{
			if (m_Clip == null) return;
			m_Playing = false;
			m_ScheduledAt = time;
			Track();
			if (time <= AudioSettings.dspTime) Begin();
		}

		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip == null) return;
			Engine.Print("sound: " + clip.name);
			m_OneShotEnds.Add(AudioSettings.dspTime + clip.length);
			Track();
		}

		public void Stop()
		{
			m_Playing = false;
			m_Time = 0f;
			m_ScheduledAt = -1;
			m_OneShotEnds.Clear();
		}

		void Begin()
		{
			m_ScheduledAt = -1;
			m_Playing = true;
			if (m_Time >= m_Clip.length) m_Time = 0f;
			Engine.Print("sound: " + m_Clip.name);
			Track();
		}

		void Track()
		{
			if (m_Tracked) return;
			m_Tracked = true;
			s_Active.Add(this);
		}

		// An enabled source on an active object plays its clip when it is set to play on awake.
		internal override void InternalEnable()
		{
			if (m_PlayOnAwake && m_Clip != null) Play();
		}

		internal override void InternalDisable() { Stop(); }

		// Once a frame: scheduled clips start, clips run on and end.
		internal static void UpdateAll()
		{
			if (s_Active.Count == 0) return;
			double now = AudioSettings.dspTime;
			foreach (AudioSource s in s_Active.ToArray())
			{
				if (s.m_Destroyed) s.Stop();
				if (s.m_ScheduledAt >= 0 && s.m_ScheduledAt <= now) s.Begin();
				if (s.m_Playing)
				{
					AudioClip c = s.m_Clip;
					float length = c != null ? c.length : 0f;
					s.m_Time += Engine.FrameTime * s.m_Pitch;
					if (s.m_Time >= length)
					{
						if (s.m_Loop && length > 0f) s.m_Time %= length;
						else
						{
							s.m_Playing = false;
							s.m_Time = 0f;
						}
					}
				}
				s.m_OneShotEnds.RemoveAll(end => end <= now);
				if (!s.isPlaying)
				{
					s.m_Tracked = false;
					s_Active.Remove(s);
				}
			}
		}

		internal static void ResetAll() { s_Active = new List<AudioSource>(); }
	}
}
