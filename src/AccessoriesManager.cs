/*
 * Keeps the player's chosen accessories as a pipe-separated list of accessory object names in
 * PlayerPrefs and dresses the character with them. Start waits for the asset bundle manager,
 * downloads one bundle per listed file name when no items exist yet, and adds each instantiated
 * Accessory to the base items list. It then waits for the character graphics manager and
 * subscribes to its creation event. When the character is created, or a choice arrives through
 * AccessoryHasBeenChosenInList, InstantiateAccessories removes the accessory copies found on the
 * character and rebuilds them from the saved config. Editing the config alone changes nothing on
 * screen until that rebuild runs.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;
public class AccessoriesManager : MarketItemsManager
{
	// Custom config of all accessories, stored in PlayerPrefs
	public	string strConfig
	{
		// Creates the key with an empty value on first read, so the getter returns a string; an
		// empty config still splits into one empty entry, which readers must skip.
		get{
			if(!PlayerPrefs.HasKey("ACCESSORIES_CUSTOM_CONFIG"))
			{
				PlayerPrefs.SetString("ACCESSORIES_CUSTOM_CONFIG", string.Empty);
			}
			return PlayerPrefs.GetString("ACCESSORIES_CUSTOM_CONFIG");
		}
		set{
			PlayerPrefs.SetString("ACCESSORIES_CUSTOM_CONFIG", value);
		}
	}
	/// <summary>
	/// Shared instance set in Awake; the rest of this class and other scripts reach the manager
	/// through it.
	/// </summary>
	public static AccessoriesManager manager;
	
	private List<Accessory>	_accessories;
	
	[HideInInspector]
	public bool isReady = false;
	/// <summary>
	/// Checked once in Start together with AppSettings.manager.resetData: resetConfig empties the
	/// saved config, and resetBoughtQuantities clears bought on each accessory created from a
	/// downloaded bundle.
	/// </summary>
	public bool resetConfig = false;
	public bool resetBoughtQuantities = false;

	/// <summary>
	/// Each name is appended to CharacterGenerator.AssetbundleBaseURL, and the created object is
	/// named after it with the "_ACCESSORY.txt" suffix removed, e.g. "HAT_ACCESSORY.txt" gives
	/// "HAT".
	/// </summary>
	[SerializeField]
	public	List<string> listOfAccessoryFileName = new List<string>();

	private	Dictionary<string, List<MarketItem>>	_dicoAccessoriesCustom;

	[HideInInspector]
	public Dictionary<string, List<MarketItem>> dicoAccessoriesCustom 
	{	
		get 
		{
			// Rebuilt from scratch on every read, grouping only accessories that
			// canBeDisplayedInCustom by category; a category with no displayable accessory gets no
			// key.
			_dicoAccessoriesCustom = new Dictionary<string,List<MarketItem>>();
			foreach(Accessory acc in accessories)
			{
				if (!acc.canBeDisplayedInCustom)
				{
					continue;
				} 
				// Add Category in not already
				if(!_dicoAccessoriesCustom.ContainsKey(acc.category))
				{
					_dicoAccessoriesCustom.Add(acc.category, new List<MarketItem>());
				}
					
				_dicoAccessoriesCustom[acc.category].Add(acc);
			}
			return _dicoAccessoriesCustom ;
		}
   
	}

	public	List<Accessory>	accessories
	{
		get
		{
			if (_accessories == null)
			{
				// Built once on first read by casting each item; an item that is not an Accessory
				// becomes null in the list. The result is cached and not rebuilt afterwards.
				_accessories = items.ConvertAll<Accessory>(i =>
				{
					return (i as Accessory);
				});
			}
      
			return _accessories;
		}
	}

	public string DebugListAccessories ()
	{
		string result = "ACCESSORIES:\n";
		for (int i=0; i<accessories.Count; i++)
		{
			Accessory a = accessories[i];
			result += "name = " + a.name + "  category = " + a.category + "  code = " + a.code + "  inAppProductCode = " + a.inAppProductCode + "  cost = " + a.cost + "  gain = " + a.gain + "  isReward = " + a.isReward + "  bought = " + a.bought + "  boughtQty = " + a.boughtQty + "  canBeSold = " + a.canBeSold + "  hasBeenRewarded = " + a.hasBeenRewarded + "  notToBeSold = " + a.notToBeSold + "  oneTimeBuy = " + a.oneTimeBuy + "  orderingIndex = " + a.orderingIndex + "  payType = " + a.payType + "\n";
		}
		return result;
	}

	#region ACCESSORIES FUNCTIONNALITIES

	public override string ToString()
	{
		string result = string.Empty;
		foreach(Accessory acc in accessories)
		{
			result += acc + "\n";
		}

		return result;
	}

	public	bool	IsPartOfConfig(Accessory accessory)
	{
		// Matches whole entries only: with config "ACCESSORY_HAT_A|ACCESSORY_EYES_B", an accessory
		// whose goName is "ACCESSORY_HAT" is not part of it.
		return strConfig.Split('|').Contains(accessory.goName);
	}

	public	void	ResetConfig()
	{
		strConfig = string.Empty;
	}

	public	void	AddToConfig(string accessory)
	{
		// Avoids a leading separator: adding "X" to an empty config gives "X", then adding "Y"
		// gives "X|Y". Duplicate entries are not checked.
		if(string.IsNullOrEmpty(strConfig))
		{
			strConfig = accessory;
		}
		else
		{
			strConfig = strConfig + "|" + accessory ;
		}
	}

	public	void	RemoveCategoryFromConfig(string category)
	{
		List<Accessory>	categoryAccessories = GetAccessories(category);

		foreach(Accessory acc in categoryAccessories)
		{
			// Rewrites the config once per accessory of the category, dropping every entry equal
			// to its goName; e.g. "A|B|C" without "B" becomes "A|C".
			strConfig = string.Join("|", strConfig.Split('|').Where(s => s != acc.goName).ToArray());
		}
	}

	// AWAKE
	void Awake()
	{
		// The first instance becomes the shared manager and survives scene loads; any later copy
		// destroys its whole GameObject.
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

	public	void GameHasBeenStarted()
	{
		if(StatisticsManager.manager)
		{
			// Records how many accessories the config holds when a game starts; skipped when no
			// statistics manager exists.
			StatisticsManager.manager.SetStatistics("STAT_N_USE_ACCESSORIES_TEMP", GetConfigAccessories().Count);
		}
	}

	public	Accessory	GetAccessory(string accessoryName)
	{
		// Looks the name up through the base class and casts; a result that is not an Accessory
		// gives null.
		return (GetMarketItem(accessoryName) as Accessory);
	}

	public	List<Accessory>	GetAccessories(string categoryName)
	{
		return accessories.FindAll(t => t.category.Equals(categoryName));
	}


	public	List<Accessory>	GetConfigAccessories()
	{
		List<Accessory> listAccessories = new List<Accessory>();

		// Empty entries, such as the single one from an empty config, are skipped; the returned
		// order follows the config string.
		string[] strConfigArray = strConfig.Split('|');
		foreach(string s in strConfigArray)
		{
			if(!string.IsNullOrEmpty(s))
			{
				listAccessories.Add(accessories.Find(t => t.goName.Equals(s)));
			}
		}

		return listAccessories;
	}

	public	bool	allAccessoriesUnlocked
	{
		get
		{
			foreach(Accessory acc in accessories)
			{
				// Returns true when the accessory list is empty.
				if(!acc.bought) return false;
			}
			return true;
		}
	}

	void OnDestroy()
	{
		if(ChickenGFX.manager)
		{
			// Unsubscribes so the character manager no longer calls back into this destroyed
			// manager.
			ChickenGFX.manager.onChickenHasBeenCreated -= ChickenGFXHasBeenCreated ;
		}
	}

	#endregion

	// START
	IEnumerator Start()
	{
		// Polls every frame until the asset bundle manager exists and reports ready.
		while(!ManageAssetBundles.manager || !ManageAssetBundles.manager.isReady)
		{	
			yield return null;
		}

		// HACK to RESET the ConfigSTring during DEV on APP
		if((AppSettings.manager && AppSettings.manager.resetData) || resetConfig) 
		{
			ResetConfig();
		}

		// Downloads only when no items are set up yet, fetching bundles one after another in list
		// order.
		if(items.Count == 0) // Instantiate all             
		{
			for (int i=0; i<listOfAccessoryFileName.Count; i++)
			{
				string fileName = listOfAccessoryFileName[i];
				WWW www = new WWW(CharacterGenerator.AssetbundleBaseURL + fileName);
				yield return www;
				// until the bundle comes, it is asked for again as ManageAssetBundles asks for its probe
				while (www.assetBundle == null)
				{
					// Waits the bundle manager's retryDelay seconds before each new request.
					yield return new WaitForSeconds(ManageAssetBundles.manager.retryDelay);
					www = new WWW(CharacterGenerator.AssetbundleBaseURL + fileName);
					yield return www;
				}

				GameObject accessoryGO = Instantiate(www.assetBundle.mainAsset) as GameObject;
				// Unload(false) frees the bundle while keeping the instantiated object and the
				// assets it already uses.
				www.assetBundle.Unload(false);
				www.Dispose();
				accessoryGO.transform.parent = transform;
				accessoryGO.name = fileName.Replace("_ACCESSORY.txt", string.Empty);
				if (setItemsNonDestructibleAtStart)
				{
					DontDestroyOnLoad(accessoryGO);
				}

				Accessory accessory = accessoryGO.GetComponent<Accessory>();

				items.Add(accessory);

				// HACK to RESET the BoughtQuantity of accessory during DEV on APP
				if((AppSettings.manager && AppSettings.manager.resetData) || resetBoughtQuantities)
				{
					accessory.bought = false;
				}
			}
			
		}

		// isReady is set only after both the downloads and the subscription to character creation
		// are done.
		while(!ChickenGFX.manager)
		{
			yield return null;
		}
		if(ChickenGFX.manager)
		{
			ChickenGFX.manager.onChickenHasBeenCreated += ChickenGFXHasBeenCreated ;
		}

		isReady = true;

	}

	void	ChickenGFXHasBeenCreated()
	{
		InstantiateAccessories();
	}

	public	List<Transform>	GetCurrentAccessories()
	{
		List<Transform> accessoriesOnCharacter = new List<Transform>() ;
		
		foreach(Accessory acc in accessories)
		{
			// Collects every transform under the character named after any accessory's goName;
			// this finds the copies because InstantiateAccessories names each one with goName.
			Tools.FindChildrenRecursive(ChickenGFX.manager.character.transform, acc.goName, ref accessoriesOnCharacter);
		}
		
		return accessoriesOnCharacter ;
	}

	public	void	RemoveAllAccessories()
	{
		// Nothing to clear when no character exists yet.
		if(!ChickenGFX.manager.character)
		{
			return;
		}

		foreach(Transform accessoryInstance in GetCurrentAccessories())
		{
				Destroy(accessoryInstance.gameObject);
		}
	}

	public	void	InstantiateAccessories()
	{
		if(!ChickenGFX.manager.character)
		{
			return;
		}

		// BP suppression
		List<string> bodyPartsToScaleZero = new List<string>() ;

		// Clears existing copies first so repeated calls do not stack accessories.
		RemoveAllAccessories();

		Debug.Log("InstantiateAccessories config = " + manager.strConfig);

		foreach(Accessory acc in manager.GetConfigAccessories())
		{
			// One accessory can place several prefab copies, each under the character child named
			// by its parent field, with the stored local position, rotation and scale.
			foreach(Accessory.Instance accInstance in acc.instances)
			{
				GameObject newAccacoryInstance = Instantiate(accInstance.goPrefab) as GameObject;
				
				newAccacoryInstance.name = acc.goName;
				
				newAccacoryInstance.layer = LayerMask.NameToLayer("ChickenGFX");
				newAccacoryInstance.transform.parent = Tools.FindChildRecursive(ChickenGFX.manager.character.transform , accInstance.parent);
				newAccacoryInstance.transform.localPosition = accInstance.localPos;
				newAccacoryInstance.transform.localEulerAngles = accInstance.localEuler;
				newAccacoryInstance.transform.localScale = accInstance.localScale;
				
				// BP suppression
				if(!string.IsNullOrEmpty(accInstance.bonesScaleZero))
				{
					bodyPartsToScaleZero.Add(accInstance.bonesScaleZero);
				}
			}

		}

		// BP suppression
		ChickenBonesScaleToZero cbstz = ChickenGFX.manager.character.GetComponent<ChickenBonesScaleToZero>();
		// The component is added the first time it is missing and is re-initialised on every
		// rebuild, including with an empty list of bones.
		if(!cbstz)
		{
			cbstz = ChickenGFX.manager.character.AddComponent<ChickenBonesScaleToZero>();
		}

		cbstz.Init(bodyPartsToScaleZero);
		
	}


	public	void	AccessoryHasBeenChosenInList(object[] categoryANDaccessory)
	{
		// Expects element 0 to be the category and element 1 the accessory name.
		string category = Convert.ToString(categoryANDaccessory[0]);
		string accessory = Convert.ToString(categoryANDaccessory[1]);
		// The name "none" only clears the category; any other name removes the category's entries
		// and then appends that accessory's goName.
		switch (accessory) 
		{
		case "none":
			Debug.Log("AccessoryHasBeenChosenInList  " + accessory + "    " + category);
			manager.RemoveCategoryFromConfig (category);
			break;	
		default:
			RemoveCategoryFromConfig (category);
			AddToConfig (manager.GetAccessory (accessory).goName);
			break;
		}
		
		InstantiateAccessories ();
	}
}
