using System.Collections;
using System.Collections.Generic;
using TalsaRa;

namespace Network
{
	/// <summary>
	/// Runs the game's connections one after another; an interrupting connection starts at once,
	/// beside the queue. With the network debug manager active, each connection first waits for it.
	/// </summary>
	public class DalnomexConnectionManager : MonoBehaviourExtendSingleton<DalnomexConnectionManager>
	{
		private Queue<IDalnomexNetworkConnection> _queue = new Queue<IDalnomexNetworkConnection>();
		private bool _running;

		public void Execute(IDalnomexNetworkConnection connection, bool interrupt)
		{
			if (interrupt)
			{
				StartCoroutine(_Run(connection));
				return;
			}

			_queue.Enqueue(connection);
			if (!_running)
			{
				StartCoroutine(_RunQueue());
			}
		}

		private IEnumerator _RunQueue()
		{
			_running = true;
			while (_queue.Count > 0)
			{
				yield return _Run(_queue.Dequeue());
			}
			_running = false;
		}

		private IEnumerator _Run(IDalnomexNetworkConnection connection)
		{
			if (NetworkDebugManager.EnableDebug && NetworkDebugManager.Instance.Active)
			{
				yield return NetworkDebugManager.Instance.ConnectionDelegate(connection);
			}
			yield return connection.Connection(this);
		}
	}
}
