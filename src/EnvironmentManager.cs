/*
 * Keeps the scene's single EnvironmentManager instance and its list of named environment configs,
 * each holding materials, music, cycle speeds and a pool of middleground elements. Awake registers
 * the instance and hides every config's middleground elements. currentEnvironmentConfig resolves
 * the config named by the current level in LevelPatternManager.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Manages Environments and (thusly) Backgrounds, Middlegrounds, Decorations, Ground...
/// <summary>
public class EnvironmentManager : MonoBehaviour
{
	public string transitionEnvironmentName = "Cave";
	public string iceEnvironmentName = "Ice";
	
	[Serializable]
	public class EnvironmentConfig
	{
		public						string			name;
		
		public						float			backgroundCycleSpeed;
		public						Material		backgroundMaterial;
		public 						Material		groundMaterial;
		public 						Material		decorationMaterial;
		public 						MainMusicManager.BackgroundMusic music;
		
		public						float			middlegroundCycleSpeed;
		public						MiddlegroundElement[] middlegroundElements;
		
		public MiddlegroundElement GetNextMiddlegroundElement()
		{
			var mgElems = from mge in middlegroundElements
							where !mge.isVisible
							select mge;
			// Picks uniformly among the elements not currently visible, since the integer
			// Random.Range excludes its upper bound. At least one element must be hidden, because
			// ElementAt on an empty sequence throws.
			return mgElems.ElementAt(UnityEngine.Random.Range(0, mgElems.Count()));
		}
		
		public void Init()
		{
			for(int i=0; i<middlegroundElements.Length; i++)
			{
				middlegroundElements[i].Hide();
			}
		}
		
		/// <summary>
		/// Only logs warnings. A config without a name is reported once and its other fields are
		/// not checked.
		/// </summary>
		public void Check()
		{
			if(string.IsNullOrEmpty(name))
			{
				Debug.LogWarning("There is an EnvironmentConfig without a correct name");
				return;
			}
			if(backgroundCycleSpeed <= 0)
				Debug.LogWarning(name+" : backgroundCycleSpeed should not have a negative value");
			if(backgroundMaterial == null)
				Debug.LogWarning(name+" : backgroundMaterial should not be null");
			if(groundMaterial == null)
				Debug.LogWarning(name+" : groundMaterial should not be null");
			if(decorationMaterial == null)
				Debug.LogWarning(name+" : decorationMaterial should not be null");
			if(music.audioClip == null)
				Debug.LogWarning(name+" : music.audioClip should not be null");
			if(music.volume <= 0)
				Debug.LogWarning(name+" : music.volume should not be null");
			if(middlegroundCycleSpeed <= 0)
				Debug.LogWarning(name+" : middlegroundCycleSpeed should not have a negative value");
			if(middlegroundElements.Length < 1)
					Debug.LogWarning(name+" : middlegroundElements has no element.");
			else if(middlegroundElements.Length < 3)
					Debug.LogWarning(name+" : middlegroundElements has less than 3 elements.");
		}
	}
	public List<EnvironmentConfig> environmentConfigs;
	
	private EnvironmentConfig _currentEnvironmentConfig;
	private string _currentEnvironmentConfigName = "";
	public EnvironmentConfig currentEnvironmentConfig
	{
		get
		{
			var environmentName = LevelPatternManager.manager.currentLevelConfig.environmentName;
			// The list is searched only when the level's environment name differs from the cached
			// one. A failed lookup still caches the name, so each later read logs the error and
			// calls Debug.Break, which pauses the editor.
			if(_currentEnvironmentConfigName!=environmentName)
			{
				_currentEnvironmentConfigName = environmentName;
				_currentEnvironmentConfig = environmentConfigs.Where(envConfig => envConfig.name == _currentEnvironmentConfigName ).FirstOrDefault();
			}
			
			if(_currentEnvironmentConfig == null)
			{
				Debug.LogError("Cannot find any env conf with name : "+environmentName);
				Debug.Break();
			}
			
			return _currentEnvironmentConfig;
		}
	}
	
	private static EnvironmentManager _manager;
	public static EnvironmentManager manager
	{
	    get { return _manager; }
	    private set { _manager = value; }
	}
	
	public void Awake()
	{
		// A second instance removes only its own component and leaves the registered one in place.
		if ((manager!=null) && (manager!=this))
		{
			Debug.LogError("More than one EnvironmentManager in current scene");
			Destroy(this);
			return;
		}
		manager = this;
		
		for(int i=0; i<environmentConfigs.Count; i++)
		{
			environmentConfigs[i].Init();
		}
	}
}
