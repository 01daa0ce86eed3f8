// Stand-in for the Unity engine (UnityEngine): MonoBehaviour, the base of scripts. The engine calls its
// messages (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy, ...) by name, and runs
// its coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool m_Started;
		[NonSerialized] internal List<Coroutine> m_Coroutines;
		[NonSerialized] internal Messages.Lifecycle m_Methods;

		internal override void InternalAwake() { Messages.Call(this, m_Methods.Awake, null); }
		internal override void InternalEnable() { Messages.Call(this, m_Methods.OnEnable, null); }
		internal override void InternalDisable() { Messages.Call(this, m_Methods.OnDisable, null); }
		internal override void InternalDestroy() { Messages.Call(this, m_Methods.OnDestroy, null); }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			return Coroutines.Start(this, routine);
		}

		public void StopAllCoroutines() { Coroutines.Stop(this); }
	}
}
