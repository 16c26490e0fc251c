using System;
using System.Collections;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Runs actions after a delay on one hidden runner object of its own, made on first use.
	/// </summary>
	public class DelayCallHolder
	{
		private Runner _runner;

		public void DelayCall(float delay, Action action)
		{
			if (_runner == null)
			{
				var obj = new GameObject("DelayCallHolder");
				UnityEngine.Object.DontDestroyOnLoad(obj);
				_runner = obj.AddComponent<Runner>();
			}
			_runner.StartCoroutine(Call(delay, action));
		}

		private static IEnumerator Call(float delay, Action action)
		{
			if (delay > 0f)
			{
				yield return new WaitForSeconds(delay);
			}
			if (action != null)
			{
				action();
			}
		}

		private sealed class Runner : MonoBehaviour
		{
		}
	}
}
