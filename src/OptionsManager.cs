/*
 * Stores named on/off settings in PlayerPrefs under "OPTION_" plus the name, as 1 or 0. The shared
 * manager survives scene loads, and any duplicate destroys itself. Options are looked up by name
 * in the serialized list. Unknown names read as off, and setting or switching them does nothing.
 * The music and sound switches raise events with the value after the switch.
 */
using UnityEngine;
using System.Collections.Generic;

public class OptionsManager : MonoBehaviour {

	public static OptionsManager manager;

	public delegate void OptionsMusicEvent(bool state);
	public event OptionsMusicEvent onMusicStatusHasChanged;
	
	public delegate void OptionsSoundsEvent(bool state);
	public event OptionsSoundsEvent onSoundsStatusHasChanged;

	public List<OPTION> options = new List<OPTION>();
	[System.Serializable]
	public class OPTION
	{
		public string name;
		public bool isOn
		{
			get
			{
				// A missing key is first written as on, so every option defaults to on and the key
				// exists from then on.
				if (!PlayerPrefs.HasKey("OPTION_"+name))
					isOn = true;
				
				return (PlayerPrefs.GetInt("OPTION_"+name)==1);
			}

			set
			{
				PlayerPrefs.SetInt("OPTION_"+name, (value ? 1 : 0));
			}
		}

		public void Switch ()
		{
			isOn = !isOn;
		}
	}
	
	public bool IsOptionOn (string name)
	{
		OPTION option = options.Find(t => t.name.Equals(name));
		return (option!=null ? option.isOn : false);
	}
	public void SetOption (string name, bool value)
	{
		OPTION option = options.Find(t => t.name.Equals(name));
		if (option!=null)
			option.isOn = value;
	}
	public void SwitchOption (string name)
	{
		OPTION option = options.Find(t => t.name.Equals(name));
		if (option!=null)
			option.Switch();
	}

	void Awake ()
	{
		if (!OptionsManager.manager)
		{
			OptionsManager.manager = this;
			DontDestroyOnLoad (this.gameObject);
		}
		else
			Destroy (base.gameObject);
	}

	/// <summary>
	/// The event is raised after the switch, so listeners get the new value.
	/// </summary>
	public void SwitchMusic ()
	{
		SwitchOption("MUSIC");
		if (onMusicStatusHasChanged!=null)
			onMusicStatusHasChanged(isMusicOn);
	}

	public void SwitchSounds ()
	{
		SwitchOption("SOUNDS");
		if (onSoundsStatusHasChanged!=null)
			onSoundsStatusHasChanged(isSoundsOn);
	}

	public bool isSoundsOn
	{
		get {return IsOptionOn("SOUNDS");}
	}

	public bool isMusicOn
	{
		get {return IsOptionOn("MUSIC");}
	}
	
	public bool isVoiceOn
	{
		get {return IsOptionOn("VOICE");}
	}



}
