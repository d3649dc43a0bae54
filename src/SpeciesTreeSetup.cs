/*
 * Holds the species list of the tree. On Awake it overwrites ids, parents, texts, positions and
 * costs from the optional XML, then builds each species' gameplay setup from that species' own
 * XML. SpeciesTree reads listSpecies for layout and unlock checks, and GetParamValueForSpecies for
 * gameplay values.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.Globalization;

public class SpeciesTreeSetup : MonoBehaviour 
{
	public TextAsset  			speciesTreeSetupXML;
	public List<Species> 		listSpecies;
	
	public string 				baseSpecies;
	
	/// <summary>
	/// Throws if no species has exactly this name, or if that species has no gameplaySetup.
	/// </summary>
	public float GetParamValueForSpecies(string speciesName, string param)
	{
		return listSpecies.Find(s => s.name.Equals(speciesName)).gameplaySetup.GetParamValue(param);
	}
	
	private void Awake()
	{
		if(speciesTreeSetupXML)
		{
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.LoadXml(speciesTreeSetupXML.text);
									
			XmlNode setup = xmlDoc["SPECIES_TREE_SETUP"];
			if(setup != null)
			{
				foreach(XmlNode xn in setup)
        		{	
					if(!xn.Name.Equals("SPECIES"))
						continue;

					XmlAttributeCollection attributes = xn.Attributes;
					if(attributes == null)
						continue;
					
					// READ XML
					Species species = listSpecies.Find(s => s.name.ToUpper().Equals(attributes["name"].Value.ToUpper()));
					if(species != null)
					{
						species.InitWithXMLAttributesCollection(attributes);
					}
				}
			}			
		} // SPECIES TREE SETUP XML
		
		foreach(Species species in listSpecies)
		{
			if(species == null || species.gameplaySetupXML == null)
				continue;
			
			species.gameplaySetup = ScriptableObject.CreateInstance<ChickenGameplaySetup>();
			species.gameplaySetup.InitWithXML(species.gameplaySetupXML.text);
		}
	}
	
	[System.Serializable]
	public class Species
	{		 	
		public int id;
		public string name;						
		public List<int> parents;
		
		public string friendlyNameFR;
		public string friendlyNameEN;
		/// <summary>
		/// French text when the language is French, English for any other.
		/// </summary>
		public string friendlyName
		{
			get
			{
				switch(LANG.manager.lang)
				{
					case LANG.LANGUAGE.French:
						return friendlyNameFR;
					default:
					return friendlyNameEN;
				}
			}
		}
		
		public string descrFR;
		public string descrEN;
		public string descr
		{
			get
			{
				switch(LANG.manager.lang)
				{
					case LANG.LANGUAGE.French:
						return descrFR;
					default:
					return descrEN;
				}
			}
		}
				
		public TextAsset gameplaySetupXML;
		[HideInInspector]
		public ChickenGameplaySetup	gameplaySetup;
		
		public Vector3 phyPos;			
		public int cost;
		
		// PREFABS
		public GameObject mutantSkinTitleBlockPrefab;
		public GameObject iconePrefab;
		public GameObject iconeBlackPrefab;
		public GameObject pixPrefab;
		
		public AudioClip sound;
		
		/// <summary>
		/// Each attribute read here must exist, and the numeric ones must parse. "parents" is
		/// '|'-separated, so "1|4" gives [1, 4], and an empty value gives no parents. Positions use
		/// the invariant culture, so '.' is the decimal separator on any device; z is set to 0.
		/// </summary>
		public void InitWithXMLAttributesCollection(XmlAttributeCollection attributes)
		{
			id = int.Parse(attributes["id"].Value);
					
			parents.Clear();
			if(!string.IsNullOrEmpty(attributes["parents"].Value))
			{
				string[] strParents = attributes["parents"].Value.Split(new char[]{'|'});			
				foreach(string s in strParents)
				{				
					parents.Add(int.Parse(s));
				}
			}
			
			friendlyNameFR = attributes["friendlyNameFR"].Value;
			friendlyNameEN = attributes["friendlyNameEN"].Value;
			descrFR = attributes["descrFR"].Value;
			descrEN = attributes["descrEN"].Value;
			phyPos = new Vector3(float.Parse(attributes["posX"].Value, CultureInfo.InvariantCulture), float.Parse(attributes["posY"].Value, CultureInfo.InvariantCulture), 0f);
			cost = int.Parse(attributes["cost"].Value);
		}
    } 
}
