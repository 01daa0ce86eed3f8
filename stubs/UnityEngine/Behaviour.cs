// Stand-in for the Unity engine (UnityEngine): Behaviour, a component that can be enabled and disabled;
// the engine tells it when it becomes enabled on an active object and when it stops being so.
using System;

namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool m_Enabled = true;
		[NonSerialized] internal bool m_EnabledNotified;   // enabled, awake and on an active live object

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				Engine.RefreshEnabled(this);
			}
		}

		internal virtual void InternalEnable() { }
		internal virtual void InternalDisable() { }
	}
}
