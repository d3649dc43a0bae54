/*
 * Scene changes that go through the loading scene: UseLoadingSceneThenLoadNewScene loads
 * "LoadingScene" (where the loading ad is shown), then loads the target scene asynchronously.
 * StartSceneLoading loads sceneToLoad asynchronously from the current scene. isLoading is true
 * until the target scene is loaded, then onSceneLoaded is raised. The loader lives across scenes.
 */
using UnityEngine;
using System.Collections;

public class AsyncSceneLoader : MonoBehaviour
{
	public static AsyncSceneLoader manager;

	public delegate void SceneLoaded();
	public event SceneLoaded onSceneLoaded;

	public string loadingSceneName = "LoadingScene";

	[HideInInspector]
	public string sceneToLoad;

	public bool isLoading
	{
		get;
		private set;
	}

	void Awake()
	{
		if (!manager)
		{
			manager = this;
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			Destroy(gameObject);
		}
	}

	public void UseLoadingSceneThenLoadNewScene(string sceneName)
	{
		sceneToLoad = sceneName;
		StartCoroutine(LoadingSceneThenNewScene());
	}

	public void StartSceneLoading()
	{
		StartCoroutine(LoadSceneAsync());
	}

	IEnumerator LoadingSceneThenNewScene()
	{
		isLoading = true;

		Application.LoadLevel(loadingSceneName);
		// the loading scene is in place from the next frame on
		yield return null;

		yield return StartCoroutine(LoadSceneAsync());
	}

	IEnumerator LoadSceneAsync()
	{
		isLoading = true;

		AsyncOperation loading = Application.LoadLevelAsync(sceneToLoad);
		yield return loading;

		isLoading = false;

		if (onSceneLoaded != null)
			onSceneLoaded();
	}
}
