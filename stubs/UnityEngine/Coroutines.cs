// Stand-in for the Unity engine (UnityEngine): coroutines and what they can wait for. A coroutine runs to
// its first yield when started, then once a frame after Update while its wait is over: null or
// WaitForFixedUpdate wait a frame, WaitForSeconds waits scaled game time, a Coroutine or nested
// IEnumerator waits until that one ends, an AsyncOperation until it is done. Coroutines stop when their
// MonoBehaviour is destroyed or its object deactivated.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool m_Done;
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal bool m_Done;
		internal int m_WaitFrame = -1;          // resume only in a later frame than this
		internal double m_WaitUntil;            // scaled time
		internal Coroutine m_WaitCoroutine;
		internal AsyncOperation m_WaitAsync;
		internal List<Coroutine> m_Waiters;

		internal Coroutine() { }
	}

	internal static class Coroutines
	{
		static List<Coroutine> s_Running = new List<Coroutine>();

		internal static void Reset() { s_Running = new List<Coroutine>(); }

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			if (!owner || !owner.m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine();
			co.m_Owner = owner;
			co.m_Routine = routine;
			if (owner.m_Coroutines == null) owner.m_Coroutines = new List<Coroutine>();
			owner.m_Coroutines.Add(co);
			s_Running.Add(co);
			Advance(co);
			return co;
		}

		static bool OwnerLive(Coroutine co)
		{
			MonoBehaviour owner = co.m_Owner;
			return !owner.m_Destroyed && owner.m_GameObject.activeInHierarchy;
		}

		// Runs the routine until it yields something to wait for, or ends.
		static void Advance(Coroutine co)
		{
			while (!co.m_Done)
			{
				if (!OwnerLive(co))
				{
					End(co);
					return;
				}
				bool more;
				try { more = co.m_Routine.MoveNext(); }
				catch (Exception e)
				{
					Debug.LogException(e);
					more = false;
				}
				if (co.m_Done) return;   // stopped from inside
				if (!more)
				{
					End(co);
					return;
				}
				object y = co.m_Routine.Current;
				co.m_WaitFrame = Time.frameCount;
				co.m_WaitUntil = 0;
				if (y is WaitForSeconds)
				{
					co.m_WaitUntil = Time.s_Time + ((WaitForSeconds)y).m_Seconds;
					return;
				}
				Coroutine child = y as Coroutine;
				if (y is IEnumerator) child = Start(co.m_Owner, (IEnumerator)y);
				if (child != null)
				{
					if (child.m_Done) continue;
					co.m_WaitCoroutine = child;
					if (child.m_Waiters == null) child.m_Waiters = new List<Coroutine>();
					child.m_Waiters.Add(co);
					return;
				}
				AsyncOperation op = y as AsyncOperation;
				if (op != null && !op.m_Done) co.m_WaitAsync = op;
				return;
			}
		}

		static void End(Coroutine co)
		{
			if (co.m_Done) return;
			co.m_Done = true;
			if (co.m_Owner.m_Coroutines != null) co.m_Owner.m_Coroutines.Remove(co);
			if (co.m_Waiters == null) return;
			foreach (Coroutine w in co.m_Waiters)
			{
				if (w.m_Done || w.m_WaitCoroutine != co) continue;
				w.m_WaitCoroutine = null;
				Advance(w);
			}
		}

		// Stops all the owner's coroutines.
		internal static void Stop(MonoBehaviour owner)
		{
			if (owner.m_Coroutines == null) return;
			foreach (Coroutine co in owner.m_Coroutines.ToArray())
			{
				co.m_Done = true;
				owner.m_Coroutines.Remove(co);
			}
		}

		// Once a frame, after Update.
		internal static void Run()
		{
			Coroutine[] running = s_Running.ToArray();
			int frame = Time.frameCount;
			foreach (Coroutine co in running)
			{
				if (co.m_Done) continue;
				if (!OwnerLive(co))
				{
					End(co);
					continue;
				}
				if (co.m_WaitCoroutine != null)
				{
					if (!co.m_WaitCoroutine.m_Done) continue;
					co.m_WaitCoroutine = null;
				}
				if (co.m_WaitAsync != null)
				{
					if (!co.m_WaitAsync.m_Done) continue;
					co.m_WaitAsync = null;
				}
				else if (co.m_WaitFrame >= frame) continue;
				if (co.m_WaitUntil > Time.s_Time) continue;
				Advance(co);
			}
			s_Running.RemoveAll(c => c.m_Done);
		}
	}
}
