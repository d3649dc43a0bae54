/*
 * The "customize chicken" screen (prefab MENU_CHARACTER_CUSTOMIZATION, opened by Menu). The player
 * chooses the species of each body part with the arrows of the BodyPartCycleInterface children or
 * the snapping lists of the BodyPartCycleInterface2 children, draws a random chicken, goes back to
 * the default one, and saves or erases the current chicken: a saved chicken gets the next sequence
 * number and a photo, CUSTOM_CONFIG_<seq>.png, that TakeChickenPhoto writes and the lists show. The
 * saved chickens are listed here too, and choosing one makes it the current chicken. Accessories are
 * bought and equipped in the screen's MarketList, whose choices come here and go on to
 * AccessoriesManager, as in the market. After each change of config ChickenGFX rebuilds the chicken.
 * The time spent on the screen is added to STAT_TIME_MENU_CUSTOM_TEMP.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class MenuCharacterCustomization : MonoBehaviour
{
	public static MenuCharacterCustomization manager;

	private float timeSpentOnMenu;

	public MarketList accessoriesMarketList;
	public UIScrollList listCustomConfigs;
	public GameObject saveButtonGO;
	public GameObject eraseButtonGO;
	public string facebookPortraitFileName = "FACEBOOK_PORTRAIT.png";

	private BodyPartCycleInterface[] bodyPartCycleInterfaces;
	private BodyPartCycleInterface2[] bodyPartCycleInterfaces2;

	void Awake()
	{
		if (!manager)
			manager = this;
		else
			Destroy(gameObject);
	}

	void Start()
	{
		bodyPartCycleInterfaces = GetComponentsInChildren<BodyPartCycleInterface>();
		bodyPartCycleInterfaces2 = GetComponentsInChildren<BodyPartCycleInterface2>();

		InitListsMutants();
		accessoriesMarketList.InitMarketList(AccessoriesManager.manager.dicoAccessoriesCustom);
		InitListCustomConfigs();

		RefreshBodyParts();
		RefreshSaveEraseButtons();
	}

	void Update()
	{
		timeSpentOnMenu += Time.deltaTime;

		if (Time.frameCount % AppSettings.manager.targetFrameRate == 0)
		{
			StatisticsManager.manager.IncreaseStatistics("STAT_TIME_MENU_CUSTOM_TEMP", timeSpentOnMenu);
			timeSpentOnMenu = 0;
		}
	}

	#region Current config

	private void SetCurrentConfig(string strConfigWOSeqNumber)
	{
		CharacterCustomization.CustomConfig config = CharacterCustomization.manager.currentConfig;
		config.strConfig = "-1|" + strConfigWOSeqNumber;
		CharacterCustomization.manager.currentConfig = config;

		CurrentConfigHasChanged();
	}

	private void CurrentConfigHasChanged()
	{
		ChickenGFX.manager.SetConfig(CharacterCustomization.manager.currentConfig.strConfigWOSeqNumber, true);

		RefreshBodyParts();
		RefreshSaveEraseButtons();
	}

	void LeftArrowHasBeenHit(BodyPartCycleInterface bodyPartCycleInterface)
	{
		CharacterCustomization.manager.CycleCurrentConfig(bodyPartCycleInterface.bodyPartName, -1);
		CurrentConfigHasChanged();
	}

	void RightArrowHasBeenHit(BodyPartCycleInterface bodyPartCycleInterface)
	{
		CharacterCustomization.manager.CycleCurrentConfig(bodyPartCycleInterface.bodyPartName, 1);
		CurrentConfigHasChanged();
	}

	/// <summary>
	/// itemName is the snapped item of a mutants list, named part|species by InitListsMutants. The
	/// lists also snap when RefreshBodyParts scrolls them to the current species, which changes
	/// nothing.
	/// </summary>
	void BodyPartHasBeenChanged(string itemName)
	{
		string[] partANDspecies = itemName.Split('|');
		if (CharacterCustomization.manager.currentConfig.GetSpecies(partANDspecies[0]).Equals(partANDspecies[1]))
			return;

		CharacterCustomization.manager.ChangeCurrentConfig(partANDspecies[0], partANDspecies[1]);
		CurrentConfigHasChanged();
	}

	void RandomButtonHasBeenHit()
	{
		SetCurrentConfig(CharacterCustomization.manager.randomConfig);
	}

	void ResetButtonHasBeenHit()
	{
		CharacterCustomization.manager.ResetCurrentConfig();
		CurrentConfigHasChanged();
	}

	#endregion

	#region Saved configs

	void SaveButtonHasBeenHit()
	{
		CharacterCustomization.CustomConfig config = CharacterCustomization.manager.currentConfig;
		config.seqNumber = CharacterCustomization.manager.nextConfigSequenceNumber;
		CharacterCustomization.manager.AddSavedConfig(config);

		RefreshSaveEraseButtons();

		// The photo's end calls InitListCustomConfigs.
		StartCoroutine(TakePhoto("CUSTOM_CONFIG_" + config.seqNumber + ".png", true, false));
	}

	void EraseButtonHasBeenHit()
	{
		CharacterCustomization.CustomConfig config = CharacterCustomization.manager.currentConfig;
		CharacterCustomization.CustomConfig savedConfig = CharacterCustomization.manager.savedConfigs.Find(c => c.strConfigWOSeqNumber.Equals(config.strConfigWOSeqNumber));
		if (savedConfig != null)
			File.Delete(Application.persistentDataPath + "/CUSTOM_CONFIG_" + savedConfig.seqNumber + ".png");

		CharacterCustomization.manager.EraseSavedConfig(config);

		InitListCustomConfigs();
		RefreshSaveEraseButtons();
	}

	private void RefreshSaveEraseButtons()
	{
		bool isSaved = CharacterCustomization.manager.IsPartOfSavedConfigs(CharacterCustomization.manager.currentConfig);
		saveButtonGO.SetActive(!isSaved);
		eraseButtonGO.SetActive(isSaved);
	}

	void InitListCustomConfigs()
	{
		listCustomConfigs.ClearList(true);

		foreach (CharacterCustomization.CustomConfig config in CharacterCustomization.manager.savedConfigs)
		{
			GameObject go = Instantiate(PrefabsManager.manager.GetPrefab("EZGUI_CUSTOM_CONFIG_ITEM")) as GameObject;
			go.name = "custom_" + config.seqNumber;

			CustomConfigListItem customConfigListItem = go.GetComponent<CustomConfigListItem>();
			customConfigListItem.script = this;
			customConfigListItem.method = "CustomConfigHasBeenChosen";
			customConfigListItem.strConfig = config.strConfigWOSeqNumber;
			customConfigListItem.pictureFilePath = Application.persistentDataPath + "/CUSTOM_CONFIG_" + config.seqNumber + ".png";

			listCustomConfigs.AddItem(go);
		}
	}

	void CustomConfigHasBeenChosen(string strConfigWOSeqNumber)
	{
		SetCurrentConfig(strConfigWOSeqNumber);
	}

	#endregion

	#region Photos

	/// <summary>
	/// Waits for the chicken if it is being rebuilt, then lets TakeChickenPhoto photograph it, without
	/// its accessories, into persistentDataPath/pictureFileName.
	/// </summary>
	private IEnumerator TakePhoto(string pictureFileName, bool reinitListCustomConfig, bool reinitFacebookPortrait)
	{
		while (!ChickenGFX.manager.character)
		{
			yield return null;
		}

		GameObject photoGO = Instantiate(PrefabsManager.manager.GetPrefab("TAKE_CHICKEN_PHOTO")) as GameObject;
		TakeChickenPhoto takeChickenPhoto = photoGO.GetComponent<TakeChickenPhoto>();
		takeChickenPhoto.listAccessories = AccessoriesManager.manager.GetCurrentAccessories();
		takeChickenPhoto.cameraParent = ChickenGFX.manager.character.transform;
		takeChickenPhoto.pictureFileName = pictureFileName;
		takeChickenPhoto.reinitListCustomConfig = reinitListCustomConfig;
		takeChickenPhoto.reinitFacebookPortrait = reinitFacebookPortrait;
	}

	void FacebookButtonHasBeenHit()
	{
		// The photo's end calls InitFacebookPortrait.
		StartCoroutine(TakePhoto(facebookPortraitFileName, false, true));
	}

	/// <summary>
	/// Posts the full-length portrait just written on the player's Facebook wall.
	/// </summary>
	void InitFacebookPortrait()
	{
		StartCoroutine(PostFacebookPortrait());
	}

	private IEnumerator PostFacebookPortrait()
	{
		WWW www = new WWW("file://" + Application.persistentDataPath + "/" + facebookPortraitFileName);
		yield return www;

		if (FacebookCustomManager.manager && string.IsNullOrEmpty(www.error))
			FacebookCustomManager.manager.PostUserMessageWithPicture(LANG.manager.TEXT("FACEBOOK_CUSTOM_CHICKEN"), www.texture);
	}

	#endregion

	#region Body parts display

	/// <summary>
	/// Fills each mutants list with the unlocked species, one item per species named part|species
	/// and showing the species' icon.
	/// </summary>
	private void InitListsMutants()
	{
		List<SpeciesTreeSetup.Species> unlockedSpecies = SpeciesTree.manager.GetUnlockedSpeciesList();

		foreach (BodyPartCycleInterface2 bodyPartCycleInterface2 in bodyPartCycleInterfaces2)
		{
			bodyPartCycleInterface2.listMutants.ClearList(true);

			foreach (SpeciesTreeSetup.Species species in unlockedSpecies)
			{
				GameObject itemGO = new GameObject(bodyPartCycleInterface2.bodyPartName + "|" + species.name);
				itemGO.AddComponent<UIListItemContainer>();

				GameObject icone = Instantiate(species.iconePrefab) as GameObject;
				icone.transform.parent = itemGO.transform;
				icone.transform.localPosition = Vector3.zero;
				icone.transform.localScale = bodyPartCycleInterface2.coefSizeIcone * Vector3.one;

				bodyPartCycleInterface2.listMutants.AddItem(itemGO);
			}

			Tools.SetLayerRecursive(bodyPartCycleInterface2.listMutants.transform, bodyPartCycleInterface2.listMutants.gameObject.layer);
		}
	}

	private void RefreshBodyParts()
	{
		CharacterCustomization.CustomConfig config = CharacterCustomization.manager.currentConfig;

		foreach (BodyPartCycleInterface bodyPartCycleInterface in bodyPartCycleInterfaces)
		{
			SpeciesTreeSetup.Species species = SpeciesTree.manager.GetSpecies(config.GetSpecies(bodyPartCycleInterface.bodyPartName));
			SetBodyPartDisplay(species, bodyPartCycleInterface.sprTxtLabel, bodyPartCycleInterface.iconePosition, bodyPartCycleInterface.coefSizeIcone);
		}

		List<SpeciesTreeSetup.Species> unlockedSpecies = SpeciesTree.manager.GetUnlockedSpeciesList();
		foreach (BodyPartCycleInterface2 bodyPartCycleInterface2 in bodyPartCycleInterfaces2)
		{
			SpeciesTreeSetup.Species species = SpeciesTree.manager.GetSpecies(config.GetSpecies(bodyPartCycleInterface2.bodyPartName));
			SetBodyPartDisplay(species, bodyPartCycleInterface2.sprTxtLabel, bodyPartCycleInterface2.iconePosition, bodyPartCycleInterface2.coefSizeIcone);

			int index = unlockedSpecies.IndexOf(species);
			bodyPartCycleInterface2.listMutants.ScrollListTo(unlockedSpecies.Count > 1 ? (float)index / (unlockedSpecies.Count - 1) : 0f);
		}
	}

	private void SetBodyPartDisplay(SpeciesTreeSetup.Species species, SpriteText sprTxtLabel, Transform iconePosition, float coefSizeIcone)
	{
		sprTxtLabel.Text = species.friendlyName;

		// Destroyed at once, so that a second refresh in the same frame does not find it again.
		Transform prevIcone = iconePosition.Find("iconeGFX");
		if (prevIcone)
			DestroyImmediate(prevIcone.gameObject);

		GameObject icone = Instantiate(species.iconePrefab) as GameObject;
		icone.name = "iconeGFX";
		icone.transform.parent = iconePosition;
		icone.transform.localPosition = Vector3.zero;
		icone.transform.localScale = coefSizeIcone * Vector3.one;
		Tools.SetLayerRecursive(icone.transform, iconePosition.gameObject.layer);
	}

	#endregion

	#region Accessories and navigation

	/// <summary>
	/// From the screen's MarketList (sent to the root object) and from AccessoryListItem rows:
	/// { category, accessory name or "none" }.
	/// </summary>
	void AccessoryHasBeenChosenInList(object[] categoryANDaccessory)
	{
		AccessoriesManager.manager.AccessoryHasBeenChosenInList(categoryANDaccessory);
		accessoriesMarketList.ResetAllMarketListItems();
	}

	void BackButtonHasBeenHit()
	{
		Menu.manager.SendMessage("BackButtonHasBeenHit");
	}

	void HomeButtonHasBeenHit()
	{
		Menu.manager.SendMessage("HomeButtonHasBeenHit");
	}

	#endregion
}
