/*
 * A singleton that loads scenes by the integer value of a ScenesName, either immediately or
 * through a coroutine. The coroutine reports progress at random intervals of 0.5 to 1.1 seconds.
 * Both paths raise OnSceneLoadingEnded with Success. Starting any load stops an asynchronous load
 * that is still being polled.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Core
{
	public class SceneManager : MonoBehaviour
	{
		public static SceneManager Instance { get; private set; }
		public Action<float> OnSceneLoadingProcess;
		public Action<LoadSceneResult, ScenesName> OnSceneLoadingEnded;
		private Coroutine _loadingAsyncScene;

		private void Awake()
		{
			// Instance points to whichever SceneManager woke last.
			Instance = this;
		}

		public void ChangeScene(ScenesName sceneName, bool isAsync = false)
		{
			if (isAsync)
			{
				if (_loadingAsyncScene != null)
				{
					StopCoroutine(_loadingAsyncScene);
					_loadingAsyncScene = null;
				}

				_loadingAsyncScene = StartCoroutine(LoadSceneAsync(sceneName));
			}
			else
			{
				if (_loadingAsyncScene != null)
				{
					StopCoroutine(_loadingAsyncScene);
					_loadingAsyncScene = null;
				}

				UnityEngine.SceneManagement.SceneManager.LoadScene((int) sceneName);
				// LoadScene finishes on the next frame, so this event fires before the new scene
				// is actually loaded.
				OnSceneLoadingEnded?.Invoke(LoadSceneResult.Success, sceneName);
			}
		}

		private IEnumerator LoadSceneAsync(ScenesName sceneName)
		{
			var operation = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync((int) sceneName);

			// Waits one frame before polling begins.
			yield return null;
			while (!operation.isDone)
			{
				OnSceneLoadingProcess?.Invoke(operation.progress);
				yield return new WaitForSeconds(UnityEngine.Random.Range(0.5f, 1.1f));
			}

			operation.allowSceneActivation = true;
			// A final value of 1 is sent because polling stops once isDone is true, and the last
			// reported progress may be lower.
			OnSceneLoadingProcess?.Invoke(1f);
			OnSceneLoadingEnded?.Invoke(LoadSceneResult.Success, sceneName);
		}
	}
}
