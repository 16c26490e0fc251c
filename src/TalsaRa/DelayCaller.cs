using System;
using System.Collections.Generic;
using UnityEngine;

namespace TalsaRa
{
	/// <summary>
	/// Runs actions after a delay in game seconds, on the frame the delay has passed (a delay of
	/// zero or less: the next frame). Each call gets an id that CancelCall takes back. A call tied
	/// to an owner is dropped when the owner is destroyed first.
	/// </summary>
	public class DelayCaller : MonoBehaviourExtendSingleton<DelayCaller>
	{
		private class Call
		{
			public int id;
			public float time;
			public Action action;
			public bool hasOwner;
			public UnityEngine.Object owner;
		}

		private readonly List<Call> _calls = new List<Call>();
		private int _lastId = 0;

		public static int? DelayCall(float delay, Action action)
		{
			return Instance._DelayCall(null, false, delay, action);
		}

		public static int? DelayCall(UnityEngine.Object owner, float delay, Action action)
		{
			return Instance._DelayCall(owner, true, delay, action);
		}

		public static void CancelCall(int? id)
		{
			if (id.HasValue && HasInstance)
			{
				Instance._calls.RemoveAll(c => c.id == id.Value);
			}
		}

		private int? _DelayCall(UnityEngine.Object owner, bool hasOwner, float delay, Action action)
		{
			var call = new Call { id = ++_lastId, time = Time.time + delay, action = action, hasOwner = hasOwner, owner = owner };
			_calls.Add(call);
			return call.id;
		}

		private void Update()
		{
			float now = Time.time;
			// Calls due now run in the order they were made; calls added while they run wait for
			// a later frame.
			var due = _calls.FindAll(c => c.time <= now);
			foreach (var call in due)
			{
				if (!_calls.Remove(call))
				{
					continue;
				}
				if (call.hasOwner && call.owner == null)
				{
					continue;
				}
				if (call.action != null)
				{
					call.action();
				}
			}
		}
	}
}
