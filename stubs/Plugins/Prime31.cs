// Stand-in for the Prime31 Android in-app billing plug-in (Google Play store). There is no store here: a purchase
// is answered about one second of real time later, always unpaid. Only the test project can make it answer paid.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

[assembly: InternalsVisibleTo("Tests")]

namespace Prime31
{
	public static class IABPlugin
	{
		public const string FailedAnswer = "Purchase failed: the store could not complete the payment.";
		public const string PaidAnswer = "Success!";

		// Set only by the test project; nothing in the game or the host can turn it on.
		internal static bool answersPaid;

		static IABPluginRunner runner;

		// Starts a purchase; onResult(paid, message) is called about one second of real time later.
		public static void purchaseProduct(string productId, Action<bool, string> onResult)
		{
			if (runner == null)
			{
				GameObject go = new GameObject("Prime31 IABPlugin");
				UnityEngine.Object.DontDestroyOnLoad(go);
				runner = go.AddComponent<IABPluginRunner>();
			}
			runner.Add(productId, onResult, Time.realtimeSinceStartup + 1f);
		}

		internal static void Answer(string productId, Action<bool, string> onResult)
		{
			bool paid = answersPaid;
			string answer = paid ? PaidAnswer : FailedAnswer;
			Engine.Print("billing: purchase " + productId + " -> " + answer);
			if (onResult != null) onResult(paid, answer);
		}
	}

	// Hidden helper that waits in real time (so it also answers while the game is paused).
	internal class IABPluginRunner : MonoBehaviour
	{
		class Pending
		{
			public string productId;
			public Action<bool, string> onResult;
			public float due;
		}

		readonly List<Pending> pending = new List<Pending>();

		public void Add(string productId, Action<bool, string> onResult, float due)
		{
			pending.Add(new Pending { productId = productId, onResult = onResult, due = due });
		}

		void Update()
		{
			float now = Time.realtimeSinceStartup;
			for (int i = 0; i < pending.Count; i++)
			{
				Pending p = pending[i];
				if (now < p.due) continue;
				pending.RemoveAt(i--);
				IABPlugin.Answer(p.productId, p.onResult);
			}
		}
	}
}
