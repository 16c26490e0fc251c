using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TalsaRa
{
	/// <summary>
	/// What to do once a requested scene has loaded.
	/// </summary>
	public class SceneChangeParms
	{
		public Action onComplete { get; private set; }

		public SceneChangeParms OnComplete(Action action)
		{
			onComplete = action;
			return this;
		}
	}

	/// <summary>
	/// Loads the scenes the game asks for, one after another in the order they were asked for;
	/// each request's OnComplete runs once its scene has loaded.
	/// </summary>
	public class SceneManager : MonoBehaviourSingleton<SceneManager>
	{
		private class Request
		{
			public ProjectScene scene;
			public SceneChangeParms parms;
		}

		private readonly Queue<Request> _requests = new Queue<Request>();
		private bool _isLoading = false;

		public static void RequestScene(ProjectScene scene, SceneChangeParms parms = null)
		{
			Instance._RequestScene(scene, parms);
		}

		protected override void OnAwake()
		{
			DontDestroyOnLoad(gameObject);
		}

		private void _RequestScene(ProjectScene scene, SceneChangeParms parms)
		{
			_requests.Enqueue(new Request { scene = scene, parms = parms });
			if (!_isLoading)
			{
				StartCoroutine(_LoadScenes());
			}
		}

		private IEnumerator _LoadScenes()
		{
			_isLoading = true;
			while (_requests.Count > 0)
			{
				var request = _requests.Dequeue();
				yield return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(request.scene.ToString());
				if (request.parms != null && request.parms.onComplete != null)
				{
					request.parms.onComplete();
				}
			}
			_isLoading = false;
		}
	}
}
