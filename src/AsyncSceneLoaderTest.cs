/*
 * Drives a scene-loading test panel. Each button press hands the next name from scenesToLoad to
 * the shared AsyncSceneLoader manager and starts loading it. LoadingFinished logs when the
 * manager's onSceneLoaded event fires. The tester keeps itself alive across scene loads, and
 * optionally the manager as well, so the subscription and the index survive each load.
 */
using UnityEngine;

public class AsyncSceneLoaderTest : MonoBehaviour {
	
	public string[] scenesToLoad;
	
	private bool isLoading;
	private string currentLoadingScene;
	private int sceneIndex;
	
	public bool dontDestroyAsynSceneLoaderOnLoad = true;
	 
	// Use this for initialization
	void Awake () {
		Debug.Log("AsyncSceneLoaderTest started");
		// Keeps this object across loads so sceneIndex and the event subscription persist.
		DontDestroyOnLoad(this.gameObject);
	}
	 
	void Start() {
		AsyncSceneLoader.manager.onSceneLoaded += LoadingFinished;
		
		if(dontDestroyAsynSceneLoaderOnLoad)
			DontDestroyOnLoad(AsyncSceneLoader.manager.gameObject);
	}
	
	public void LoadingFinished(){
		Debug.Log(AsyncSceneLoader.manager.sceneToLoad + " finished loading.");
	}
	 
	//GUI  
	void OnGUI () {
		GUILayout.BeginArea(new Rect(400,Screen.height - 300, 400, 300));
		GUILayout.BeginVertical("box");
		GUILayout.Label("Current scene : " + Application.loadedLevelName);
		
		if(!AsyncSceneLoader.manager.isLoading){
			
			if(GUILayout.Button("Start loading next Scene (" + sceneIndex + ")")){
				currentLoadingScene = scenesToLoad[sceneIndex];
				AsyncSceneLoader.manager.sceneToLoad = currentLoadingScene;
				AsyncSceneLoader.manager.StartSceneLoading();
				// Wraps the index around: with three scenes, index 2 goes back to 0. An empty
				// array makes the lookup three lines up throw before this line runs.
				sceneIndex = (sceneIndex+1)%scenesToLoad.Length;
			}
			
		}else{
			GUILayout.Label("Current loading scene : " + currentLoadingScene);
		}
		
		GUILayout.EndVertical();
		GUILayout.EndArea();
	}
}
