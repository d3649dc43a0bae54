/*
 * Logs Unity lifecycle callbacks with frame and timing values, and checks what persists across
 * pause and quit. Buttons toggle logging in the per-frame and OnGUI callbacks. On pause,
 * textureOut is saved as a PNG, and on resume it is read back into textureIn and drawn top right.
 * Quitting writes a text file whose presence Start reports on the next launch.
 */
using System.Collections;
using UnityEngine;
using System.IO;

public class TestMonobehaviourEvents : MonoBehaviour 
{
	public Texture2D 				textureOut;
	Texture2D						textureIn;
	

	bool							UpdatesLogEnable;
	bool							OnGuiLogEnable;
	public Rect						guiButtonRect;
	public Rect						updateButtonRect;
	
	bool							savedFileExists;
	
	public bool						allowQuitButton;
	
	void OnGUI ()
	{
		if (OnGuiLogEnable)
		{
			DEBUG_LOG ("OnGUI");
		}
		
		if (GUI.Button (updateButtonRect, name+" "+(UpdatesLogEnable ? "Disable updates":"Enable updates")))
		{
			UpdatesLogEnable = !UpdatesLogEnable;
		}
		
		if (GUI.Button (guiButtonRect, name+" "+(OnGuiLogEnable ? "Disable OnGUI":"Enable OnGUI")))
		{
			OnGuiLogEnable = !OnGuiLogEnable;
		}
		
		GUI.Label (new Rect (0, Screen.height-50, Screen.width, 50), savedFileExists ? "File exists" : "File NOT exists");
		
		if (textureIn != null)
		{
			GUI.DrawTexture (new Rect (Screen.width-100, 0, 100, 100), textureIn);
		}
		
		if (allowQuitButton && GUI.Button (new Rect (Screen.width-150, Screen.height-50, 150, 50), "QUIT"))
		{
			Application.Quit ();
		}
	}
	
	
	void Start ()
	{
		DEBUG_LOG ("Start");
		
		// The file is named after this GameObject and is written in OnApplicationQuit, so after a
		// normal quit the next launch shows "File exists".
		savedFileExists = File.Exists (Application.persistentDataPath + "/"+name+".txt");
	}
	
	void Awake ()
	{
		DEBUG_LOG ("Awake");
	}
	
	void DEBUG_LOG (string text)                 
	{
		// Logs name, callback, frame count and both clocks so call order and timing can be
		// compared between objects.
		Debug.Log (name + "  " + text + "  frameCount = " + Time.frameCount + "  time = " + Time.time + "  realTimeSinceStartup = " + Time.realtimeSinceStartup + "  deltaTime = " + Time.deltaTime);
	}
	
	
	void FixedUpdate ()
	{
		if (UpdatesLogEnable)
		{
			DEBUG_LOG ("FixedUpdate");
		}
	}
	
	void LateUpdate ()
	{
		if (UpdatesLogEnable)
		{
			DEBUG_LOG ("LateUpdate");
		}
	}
	
	void Update ()
	{
		if (UpdatesLogEnable)
		{
			DEBUG_LOG ("Update");
		}
	}
	
	void OnEnable ()
	{
		DEBUG_LOG ("OnEnable");
	}
	
	void OnDisable ()
	{
		DEBUG_LOG ("OnDisable");
	}
	
	void OnDestroy ()
	{
		DEBUG_LOG ("OnDestroy");
	}
	
	
	
	IEnumerator LoadPicture ()
	{
		// Starts as a 2x2 placeholder that LoadImageIntoTexture resizes; if loading fails it stays
		// as it is and is still drawn.
		textureIn = new Texture2D (2, 2, TextureFormat.ARGB32, false);
		
		WWW www = new WWW ("file://" + Application.persistentDataPath + "/" + textureOut.name+".png");
		
		yield return www;
		
		if (string.IsNullOrEmpty (www.error))
		{
			www.LoadImageIntoTexture (textureIn);
		}
	}

	void OnApplicationPause (bool pause)
	{
		DEBUG_LOG ("OnApplicationPause "+pause);
		
		
		if (pause)
		{
			byte[] bytes = textureOut.EncodeToPNG();
			// Writes to the same path that LoadPicture reads on resume, named after the texture.
			FileStream file = new FileStream(Application.persistentDataPath + "/" + textureOut.name+".png", FileMode.Create);
			file.Write(bytes, 0, bytes.Length);
			file.Close();
		}
		else
		{
			StartCoroutine (LoadPicture ());
		}
	}
	
	void OnApplicationQuit ()
	{
		File.WriteAllText (Application.persistentDataPath + "/"+name+".txt", "tagadac");
		
		DEBUG_LOG ("OnApplicationQuit");
	}
}
