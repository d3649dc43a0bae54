using UnityEngine;

public class MenuTest : MonoBehaviour
{

		// Use this for initialization
		void Start ()
		{
	
		}
	
		// Update is called once per frame
		void Update ()
		{
	
		}

		void OnGUI ()
		{
				if (GUI.Button (new Rect (Screen.width / 2 - 50, Screen.height / 2 - 50, 100, 100), "Play")) {
					AsyncSceneLoader.manager.UseLoadingSceneThenLoadNewScene("Main");
				}

		}
}
