// Stand-in for the Unity engine (UnityEngine): legacy Animation as plain state. Clips are only names; a
// state is made for any name asked for, and playing one just marks it playing until it is stopped.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class TrackedReference
	{
	}

	public sealed class AnimationState : TrackedReference
	{
		internal AnimationState(string name) { this.name = name; }

		public string name { get; set; }
		public bool enabled { get; set; }
		public float weight { get; set; }
		public float time { get; set; }
	}

	public class Animation : Behaviour
	{
		[NonSerialized] Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();

		public AnimationState this[string name]
		{
			get
			{
				AnimationState s;
				if (!m_States.TryGetValue(name, out s))
				{
					s = new AnimationState(name);
					m_States[name] = s;
				}
				return s;
			}
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in m_States.Values)
				{
					if (s.enabled) return true;
				}
				return false;
			}
		}

		public void Stop(string name) { Stop(this[name]); }

		static void Stop(AnimationState s)
		{
			s.enabled = false;
			s.time = 0f;
		}

		public void Rewind(string name) { this[name].time = 0f; }
	}
}
