// The typed commands of the start program, as a player uses them: frames, seconds, tap, hold, swipe, click, key, show,
// suspend, resume.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

public class Player
{
	public static Player Boot(string dataPath, string firstScene = null)
	{
		Directory.CreateDirectory(dataPath);
		Engine.Reset();
		Engine.SetDataPath(dataPath, Path.Combine(dataPath, "cache"));
		Engine.Seed(1);
		Scenes.StartServices(dataPath);
		Scenes.Register();
		Engine.LoadFirstScene(firstScene);
		return new Player();
	}

	Vector2 center { get { return new Vector2(Screen.width / 2, Screen.height / 2); } }

	public void Frames(int n) { Engine.Run(n); }

	public void Seconds(float s) { Engine.Run(Mathf.CeilToInt(s / Engine.frameStep)); }

	void Touch(Vector2 pos, TouchPhase phase) { Input.SetTouch(pos, phase); Engine.Step(); }

	public void Tap()
	{
		Touch(center, TouchPhase.Began);
		Touch(center, TouchPhase.Ended);
		Input.ClearTouches();
	}

	// a right click at the screen's centre (a desktop's mouse, not a touch)
	public void TapRight()
	{
		Input.PressMouseButton(center, 1);
		Engine.Step();
		Input.ClearTouches();
		Engine.Step();
	}

	public void Hold(float s)
	{
		Touch(center, TouchPhase.Began);
		for (int i = Mathf.CeilToInt(s / Engine.frameStep); i > 0; i--)
			Touch(center, TouchPhase.Stationary);
		Touch(center, TouchPhase.Ended);
		Input.ClearTouches();
	}

	public void Swipe(bool up)
	{
		Vector2 end = center + new Vector2(0, up ? 150 : -150);
		Touch(center, TouchPhase.Began);
		Touch((center + end) / 2, TouchPhase.Moved);
		Touch(end, TouchPhase.Moved);
		Touch(end, TouchPhase.Ended);
		Input.ClearTouches();
	}

	public bool Click(string name)
	{
		GameObject go = Engine.AllLiveObjects().LastOrDefault(o => o.activeInHierarchy && o.name == name && o.GetComponent<AutoSpriteControlBase>() != null);
		if (go != null)
		{
			// the finger is down on the screen while the control is pressed
			Input.SetTouch(center, TouchPhase.Stationary);
			go.GetComponent<AutoSpriteControlBase>().SimulateClick();
			Engine.Step();
			Input.ClearTouches();
			return true;
		}
		if (GUI.drawn.Any(d => d.kind == "button" && d.text == name))
		{
			GUI.Click(name);
			Engine.Step();
			Engine.Step();
			return true;
		}
		// an object of the world, such as an in-world ad billboard: a short touch on it, where the main camera sees it
		go = Engine.AllLiveObjects().LastOrDefault(o => o.activeInHierarchy && o.name == name && o.collider != null);
		if (go != null && Camera.main != null)
		{
			Vector3 p = Camera.main.WorldToScreenPoint(go.transform.position);
			Touch(new Vector2(p.x, p.y), TouchPhase.Began);
			Touch(new Vector2(p.x, p.y), TouchPhase.Ended);
			Input.ClearTouches();
			return true;
		}
		Console.WriteLine("! no button " + name);
		return false;
	}

	// the player closes the application (unless the game did): the scripts get OnApplicationQuit, then the loaded
	// objects are destroyed
	public void Quit()
	{
		if (!Engine.quitRequested)
		{
			Application.Quit();
			Engine.Step();
		}
		Engine.DestroyAll();
	}

	public void Key(string name)
	{
		Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), name, true));
		Engine.Step();
	}

	public string Show()
	{
		StringBuilder sb = new StringBuilder();
		sb.AppendLine("scene: " + Application.loadedLevelName);
		foreach (GameObject go in Engine.AllLiveObjects().Where(o => o.activeInHierarchy))
		{
			SpriteText text = go.GetComponent<SpriteText>();
			if (text != null && !string.IsNullOrEmpty(text.Text) && (go.renderer == null || go.renderer.enabled))
				sb.AppendLine("  text   " + go.name + ": " + text.Text.Replace("\n", " | "));
			AutoSpriteControlBase button = go.GetComponent<AutoSpriteControlBase>();
			if (button != null && button.controlIsEnabled && button.enabled)
				sb.AppendLine("  button " + go.name);
		}
		foreach (GUI.DrawnItem d in GUI.drawn)
			if (!string.IsNullOrEmpty(d.text))
				sb.AppendLine("  gui " + d.kind + ": " + d.text);
		return sb.ToString();
	}

	public void Command(string line)
	{
		string[] w = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0)
			return;
		string arg = w.Length > 1 ? w[1].Trim() : "";
		switch (w[0])
		{
			case "frames": Frames(int.Parse(arg)); break;
			case "seconds": Seconds(float.Parse(arg, CultureInfo.InvariantCulture)); break;
			case "tap": if (arg == "right") TapRight(); else Tap(); break;
			case "hold": Hold(float.Parse(arg, CultureInfo.InvariantCulture)); break;
			case "swipe": Swipe(arg == "up"); break;
			case "click": Click(arg); break;
			case "key": Key(arg); break;
			case "show": Console.Write(Show()); break;
			// the user leaves the application (the phone runs no frame of it) or comes back to it
			case "suspend": Engine.ApplicationPause(true); break;
			case "resume": Engine.ApplicationPause(false); break;
			default: Console.WriteLine("! commands: frames N, seconds S, tap [right], hold S, swipe up|down, click NAME, key NAME, show, suspend, resume, quit"); break;
		}
	}
}
