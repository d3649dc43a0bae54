/*
 * Keeps the player's current creature, saved creatures and the record of played custom creatures
 * in PlayerPrefs as pipe- and semicolon-delimited strings, and edits them through the nested
 * CustomConfig class. Every read parses a fresh CustomConfig from the stored string, so a change
 * lasts only once it is written back through strConfig, as ChangeCurrentConfig and
 * CycleCurrentConfig do. One instance survives scene loads as manager, and Start sets isReady once
 * SpeciesTree is waited for and any reset is done.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public class CharacterCustomization : MonoBehaviour
{
	public static CharacterCustomization manager;
	
	public string[] bodyParts;

	public bool resetCurrentConfig;
	[HideInInspector]public bool isReady;
	
	/// <summary>
	/// Maps body part names to species names, plus a sequence number; strConfig converts it to and
	/// from the stored text.
	/// </summary>
	public class CustomConfig
	{
		public int seqNumber;
		private Dictionary<string,string> dicoConfig = new Dictionary<string, string>();
		
		public CustomConfig(string strConfig)
		{
			this.strConfig = strConfig;
		}
		
		/// <summary>
		/// Compares only the dictionaries, never seqNumber: true when every part of the argument
		/// exists here with the same species, so a config with extra parts still equals one holding
		/// a subset of them.
		/// </summary>
		public override bool Equals(object o)
		{
			CustomConfig other = o as CustomConfig;
			foreach (KeyValuePair<string,string> kvp in other.dicoConfig)
			{
				if (!dicoConfig.ContainsKey(kvp.Key) || !dicoConfig[kvp.Key].Equals(kvp.Value))return false;
			}
			
			return true;
		}
		
		public override int GetHashCode ()
		{
			return base.GetHashCode ();
		}
		
		/// <summary>
		/// True when every part shares one species; an empty config also counts as reference.
		/// </summary>
		public bool isReferenceSpecies
		{
			get
			{
				string strRefName = string.Empty;
				foreach (KeyValuePair<string,string> kvp in dicoConfig)
				{
					if (string.IsNullOrEmpty(strRefName)){ strRefName = kvp.Value;}
					else if (!kvp.Value.Equals(strRefName))return false;
				}
				
				return true;
			}
		}
		
		public SpeciesTreeSetup.Species GetBaseSpecies()
		{
			// In a reference config every part holds the same species, so reading the corps entry
			// gives it; a config without a corps part throws KeyNotFoundException.
			if (!isReferenceSpecies){ return null;}
			else { return SpeciesTree.manager.GetSpecies(dicoConfig["corps"]);}
		}
		
		public List<string> GetSpecies()
		{
			return dicoConfig.Values.Distinct().ToList();
		}
		
		public string GetSpecies(string bodyPart)
		{
			return dicoConfig[bodyPart];
		}
		
		public void SetSpecies(string bodyPart, string species)
		{
			dicoConfig[bodyPart] = species;
		}
		
		public string strConfig
		{
			get
			{
				// Format is seq|part|species|...| with a trailing pipe, e.g. -1|corps|A|tete|A|.
				string strConf = seqNumber + "|";
				foreach (KeyValuePair<string,string> kvp in dicoConfig)
				{
					strConf += kvp.Key + "|" + kvp.Value + "|";
				}
				
				return strConf;
			}
			
			set
			{
				dicoConfig.Clear();
				string[] tabStrings = value.Split('|');
				seqNumber = int.Parse(tabStrings[0]);
				// The trailing pipe leaves an empty last element: "3|corps|A|tete|B|" splits into
				// 6 items, and (6-1)/2 = 2 pairs are read at indexes 1-2 and 3-4. A repeated part
				// name makes Add throw.
				for (int i=0; i < (tabStrings.Length - 1)/2 ; i++)
				{
					dicoConfig.Add(tabStrings[2*i + 1], tabStrings[2*i + 2]);
				}
			}
		}
		
		/// <summary>
		/// Same pairs without seqNumber or trailing pipe, used to match one combination across
		/// different sequence numbers.
		/// </summary>
		public string strConfigWOSeqNumber
		{
			get
			{
				string strConf = string.Empty;
				int index = 0;
				foreach (KeyValuePair<string,string> kvp in dicoConfig)
				{
					strConf += kvp.Key + "|" + kvp.Value;
					if (index ++ < dicoConfig.Count - 1) {strConf += "|";}
				}
				
				return strConf;
			}
		}
	}
	
	#region CURRENT_CONFIG
	public void ResetCurrentConfig(){ PlayerPrefs.DeleteKey("CHARACTER_CUSTOMIZATION_CURRENT_CONFIG");}
	private string strCurrentConfig
	{
		get
		{
			// The first read stores a default with seqNumber -1 and the base species on every body
			// part, so this never returns a missing value.
			if (!PlayerPrefs.HasKey("CHARACTER_CUSTOMIZATION_CURRENT_CONFIG"))
			{
				string strNewConfig = "-1|";
				foreach (string strBodyPart in bodyParts)
				{
					strNewConfig += strBodyPart + "|" + SpeciesTree.manager.baseSpecies + "|";
				}
				
				PlayerPrefs.SetString("CHARACTER_CUSTOMIZATION_CURRENT_CONFIG", strNewConfig);
			}
			
			return PlayerPrefs.GetString("CHARACTER_CUSTOMIZATION_CURRENT_CONFIG");
		}
		set { PlayerPrefs.SetString("CHARACTER_CUSTOMIZATION_CURRENT_CONFIG", value); }
	}

	public CustomConfig currentConfig
	{
		// Returns a newly parsed copy on every read; editing it changes nothing stored until it is
		// assigned back.
		get {return new CustomConfig(strCurrentConfig);}
		set {strCurrentConfig = value.strConfig;}
	}
	#endregion
	
	#region SAVED_CONFIGS
	private string strSavedConfigs
	{
		get
		{
			if (!PlayerPrefs.HasKey("CHARACTER_CUSTOMIZATION_SAVED_CONFIGS")) {PlayerPrefs.SetString("CHARACTER_CUSTOMIZATION_SAVED_CONFIGS", string.Empty);}
			return PlayerPrefs.GetString("CHARACTER_CUSTOMIZATION_SAVED_CONFIGS");
		}
		set { PlayerPrefs.SetString("CHARACTER_CUSTOMIZATION_SAVED_CONFIGS", value); }
	}
	public List<CustomConfig> savedConfigs
	{
		get
		{
			List<CustomConfig> listSavedConfigs = new List<CustomConfig>();
			// Configs are joined with ';' plus a trailing ';', whose empty last item is skipped
			// below.
			string[] tab_strConfigs = strSavedConfigs.Split(';');
			foreach (string str_config in tab_strConfigs)
			{
				if (!string.IsNullOrEmpty(str_config))
				{
					listSavedConfigs.Add(new CustomConfig(str_config));
				}
			}
			
			return listSavedConfigs;
		}
		set
		{
			string strSavedConfigs = string.Empty;
			foreach (CustomConfig config in value)
			{
				strSavedConfigs += config.strConfig + ";";
			}
			this.strSavedConfigs = strSavedConfigs;
		}
	}
	public void AddSavedConfig(CustomConfig configToSave)
	{
		List<CustomConfig> listCustomConfigs = savedConfigs;
		// No duplicate check is made here.
		listCustomConfigs.Add(configToSave);
		savedConfigs = listCustomConfigs;
		
		Debug.Log("saved configs: " + strSavedConfigs);
	}
	public void EraseSavedConfig(CustomConfig configToErase)
	{
		List<CustomConfig> listCustomConfigs = savedConfigs;
		// Matches ignoring seqNumber and removes only the first match; with no match Find gives
		// null and the list stays unchanged.
		listCustomConfigs.Remove(listCustomConfigs.Find(config => config.strConfigWOSeqNumber.Equals(configToErase.strConfigWOSeqNumber)));
		savedConfigs = listCustomConfigs;
		
		Debug.Log("saved configs: " + strSavedConfigs);
	}
	public bool IsPartOfSavedConfigs(CustomConfig config)
	{
		foreach (CustomConfig savedConfig in savedConfigs)
		{
			if (savedConfig.Equals(config))return true;
		}
		
		return false;
	}
	#endregion
	
	/// <summary>
	/// Builds part|species pairs with no sequence number, in the same shape as
	/// strConfigWOSeqNumber.
	/// </summary>
	public string GetReferenceConfigString(string refName)
	{
		string strParts = string.Empty;
		for (int i=0 ; i<bodyParts.Length ; i++)
		{
			strParts += bodyParts[i] + "|" + refName;
			if (i < bodyParts.Length - 1) {strParts += "|";}
		}
		
		return strParts;
	}
	
	public int nextConfigSequenceNumber
	{
		get
		{
			// Starts at 0, so with no saved configs the result is 1; saved numbers 2 and 5 give 6.
			int maxSeqNumber = 0;
			foreach (CustomConfig config in savedConfigs)
			{
				maxSeqNumber = Mathf.Max(maxSeqNumber, config.seqNumber);
			}
			
			return maxSeqNumber + 1;
		}
	}
	
	public void ChangeCurrentConfig(string bodyPart, string species)
	{
		CustomConfig config = currentConfig;
		config.SetSpecies(bodyPart, species);
		strCurrentConfig = config.strConfig;
		
		Debug.Log("ChangeCurrentConfig strCurrentConfig = " + strCurrentConfig);
	}
	
	public void CycleCurrentConfig(string bodyPart, int increment)
	{
		CustomConfig config = currentConfig;
		config.SetSpecies(bodyPart, SpeciesTree.manager.GetFollowingUnlockedSpecies(config.GetSpecies(bodyPart), increment).name);
		strCurrentConfig = config.strConfig;
		
		Debug.Log("CycleCurrentConfig strCurrentConfig = " + strCurrentConfig);
	}
	
	public string randomConfig
	{
		get 
		{
			string strNewConfig = string.Empty;
			List<SpeciesTreeSetup.Species> unlockedSpecies = SpeciesTree.manager.GetUnlockedSpeciesList();
			for (int i=0 ; i<bodyParts.Length ; i++)
			{
				// Each part draws independently, so species may repeat; the unlocked list needs at
				// least one entry.
				strNewConfig += bodyParts[i] + "|" + unlockedSpecies[UnityEngine.Random.Range(0,unlockedSpecies.Count)].name;
				if (i < bodyParts.Length - 1) {strNewConfig += "|";}
			}
			
			return strNewConfig; 
		}
	}
	
	public string allPlayedCustomChickens
	{
		get
		{
			if (!PlayerPrefs.HasKey(GetType().ToString() + "ALL_PLAYED_CUSTOM_CONFIGS"))
			{
				PlayerPrefs.SetString(GetType().ToString() + "ALL_PLAYED_CUSTOM_CONFIGS", string.Empty);
			}
			return PlayerPrefs.GetString(GetType().ToString() + "ALL_PLAYED_CUSTOM_CONFIGS");
		}
		set { PlayerPrefs.SetString(GetType().ToString() + "ALL_PLAYED_CUSTOM_CONFIGS", value); }
	}
	
	public void GameHasBeenStarted()
	{
		// Only mixed-species creatures not yet recorded are counted, so replaying the same
		// combination, even under a new sequence number, adds nothing.
		if (!currentConfig.isReferenceSpecies && !allPlayedCustomChickens.Contains(currentConfig.strConfigWOSeqNumber))
		{				
			allPlayedCustomChickens += (allPlayedCustomChickens.Length > 0 ? ";" : string.Empty) + currentConfig.strConfigWOSeqNumber;
			StatisticsManager.manager.IncreaseStatistics("STAT_N_USE_DIFFERENT_CUSTOM_SPECIES_CONFIG_TEMP",1);
			StatisticsManager.manager.IncreaseStatistics("STAT_N_USE_DIFFERENT_CUSTOM_SPECIES_CONFIG_GLOBAL",1);
		}
		
		// Set on every start, reference creatures included.
		StatisticsManager.manager.SetStatistics("STAT_N_SPECIES_IN_CUSTOM_CONFIG_TEMP",currentConfig.GetSpecies().Count);
	}
	
	void Awake()
    {
        // Keeps the first instance across scene loads and destroys any later copy.
        if(!manager) 
        {
            manager = this;
            DontDestroyOnLoad(gameObject);
        }
        else Destroy(gameObject);
    }

	// Use this for initialization
	IEnumerator Start ()
	{
		while (!SpeciesTree.manager.isReady)yield return null;

		// Deleting the current key makes the next strCurrentConfig read rebuild the default.
		if (resetCurrentConfig || AppSettings.manager.resetData)
		{
			PlayerPrefs.DeleteKey("CHARACTER_CUSTOMIZATION_CURRENT_CONFIG");
			PlayerPrefs.DeleteKey("CHARACTER_CUSTOMIZATION_SAVED_CONFIGS");
			allPlayedCustomChickens = string.Empty;
		}

		Debug.Log("CharacterCustomization currentConfig = " + strCurrentConfig); 
		Debug.Log("CharacterCustomization  strSavedConfigs= " + strSavedConfigs);
		
		isReady = true;
	}
}
