/*
 * Drives the game's home screen and the sub-menus opened from it. Opened sub-menus are kept as a
 * stack in menuItems. MenuItemHasBeenChosen replaces the top item. BackButtonHasBeenHit pops it
 * and rebuilds the one below, or restores the home layout when the stack empties.
 * HomeButtonHasBeenHit clears the whole stack. Whether the home screen is showing is worked out
 * from whether any sub-menu singleton or the welcome popup exists. That answer gates the play
 * button, the time statistics and the Escape/Home keys. Start subscribes to the ChickenGFX and
 * CreditsManager events, and OnDestroy unsubscribes from them.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

//
// This class manages Menu Items & User Interactions with the Menu
//
public class Menu : MonoBehaviour
{
	/// <summary>
	/// Set in Awake so other components can reach the menu; the last Menu to wake wins.
	/// </summary>
	public static Menu	manager;

	// public members use by inspector
    public GameObject	moreGamesButtonGO;
	public GameObject	playButtonGO;
	public Transform	logo;
	/// <summary>
	/// Logo positions chosen each frame in Update from AdManager.manager.noMorePubs.
	/// </summary>
	public Vector3		logoPosPub;
	public Vector3		logoPosNoPub;

	/// <summary>
	/// Seconds accumulated since the last statistics flush in Update; both are reset to zero after
	/// each flush.
	/// </summary>
	private float		timeSpentOnMenu;
	private float		timeSpentOnHomeMenu;

	/// <summary>
	/// Stack of open sub-menus, top at the end; it is empty when the home screen is showing.
	/// </summary>
	private List<MenuItem> menuItems = new List<MenuItem>();
	/// <summary>
	/// Home-screen buttons shown or hidden together by SetMenuButtons; AddToGUI appends to it at
	/// runtime.
	/// </summary>
	public List<GameObject> listButtonsGO = new List<GameObject>();

	public SpriteText sprTxtCredits;
	public SpriteText sprTxtNUnlockableMutants;

	/// <summary>
	/// True only when no sub-menu singleton and no welcome popup exist, relying on Unity's
	/// object-to-bool conversion for each reference.
	/// </summary>
	public bool homeMenuIsDisplayed
	{
		get {
			return	!(	MenuCharacterCustomization.manager ||
						MarketManager.manager ||
						MenuSpeciesTree.manager ||
						MissionsPopup.manager ||
						MenuOptions.manager ||
						popupWelcomeScreen ||
						GarlezoMenuPopup.manager ||
						FacebookScoresWindow.manager ||
						FacebookCustomManager_Window.manager );
		}
	}

	public bool canDisplayMissionPopup
	{
		get {
			return !speciesTreeMenuIsDisplayed;
		}
	}

	public bool canDisplayTipPopup
	{
		get {
			return homeMenuIsDisplayed;
		}
	}

	public bool speciesTreeMenuIsDisplayed
	{
		get {
			return MenuSpeciesTree.manager;
		}
	}
	
	/// <summary>
	/// Shows the counter only for a positive count, so any value of zero or below hides it;
	/// SetMenuButtons relies on this by passing a negated count.
	/// </summary>
	private void SetNUnlockableMutants(int nUnlockableMutants)
	{
		if(nUnlockableMutants > 0)
		{
			sprTxtNUnlockableMutants.gameObject.SetActive(true);
			sprTxtNUnlockableMutants.Text = nUnlockableMutants.ToString();
		}
		else
		{
			sprTxtNUnlockableMutants.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Recomputes how many species the new DNA amount can unlock; the isGreater flag is not used.
	/// </summary>
	private void DnaStrandChanged(int newDnaStrandValue, bool isGreater)
	{
		SetNUnlockableMutants(SpeciesTree.manager.CanAffordToUnlockSpecies(newDnaStrandValue));
	}
	
	/// <summary>
	/// Formats with no decimals and thousands separators from the current language culture, e.g.
	/// 12345.6 shows as "12,346" in an English culture.
	/// </summary>
	private void CreditChanged(float newCreditValue, bool isGreater)
	{
		sprTxtCredits.Text = newCreditValue.ToString("N0", LANG.manager.cultureInfo);
	}


	//
	// this delegate is used for OK sound
	//
	
	void ButtonPressDelegateOK(ref POINTER_INFO ptr)
	{
		// Only a tap plays the confirmation sound; other pointer events on the same delegate are
		// ignored.
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			if (SoundsManager.manager)
				SoundsManager.manager.PlaySound("MENU_OK");
		}
	}

	internal void SetButtonsInputDelegate(List<UIButton> listButtons)
	{
		foreach (UIButton button in listButtons)
		{
			button.AddInputDelegate(ButtonPressDelegateOK);
		}
	}

	/// <summary>
	/// Multiplying by -1 when hiding makes the counter value non-positive, so it hides with the
	/// buttons: with 3 affordable species, display=false passes -3 and the counter is turned off.
	/// </summary>
	internal void SetMenuButtons(bool display)
	{
		Tools.DisplayButtons(listButtonsGO, display, 0.0f);
		SetNUnlockableMutants((display ? 1 : -1) * SpeciesTree.manager.CanAffordToUnlockSpecies(CreditsManager.manager.dnaStrand));
	}

	/// <summary>
	/// A button added later is immediately shown or hidden to match whether the home screen is
	/// currently displayed.
	/// </summary>
	public void AddToGUI(GameObject guiGO)
	{
		listButtonsGO.Add(guiGO);
		SetMenuButtons(homeMenuIsDisplayed);
	}

	private void Awake()
	{
		manager = this;
	}
	
	/// <summary>
	/// Unsubscribes the same four handlers added in Start so the long-lived managers stop calling
	/// into a destroyed menu.
	/// </summary>
	void OnDestroy()
	{
		ChickenGFX.manager.onChickenNewCharacterIsRequired	-= this.ChickenNewCharacterIsRequired;
		ChickenGFX.manager.onChickenHasBeenCreated			-= this.ChickenHasBeenCreated;

		CreditsManager.manager.onCreditChanged -= this.CreditChanged;
		CreditsManager.manager.onDnaStrandChanged -= this.DnaStrandChanged;
	}
	
	//
	// when menu starts, it only defines input delegates for sounds
	//
	
	void Start()
	{
		// Subscriptions come first so chicken and currency changes after this point reach the
		// menu.
		Debug.Log("Starting Menu   " + Time.realtimeSinceStartup);
		ChickenGFX.manager.onChickenNewCharacterIsRequired	+= this.ChickenNewCharacterIsRequired;
		ChickenGFX.manager.onChickenHasBeenCreated			+= this.ChickenHasBeenCreated;

		CreditsManager.manager.onCreditChanged += this.CreditChanged;
		CreditsManager.manager.onDnaStrandChanged += this.DnaStrandChanged;


		//---- Restart time ------
		Time.timeScale = 1;


		//---- Using camera applying Home setup -------
		MenuCamera.manager.ApplySetup("HOME");

		//---- Use chicken graphics with home menu settings
		ChickenGFX.manager.PositionInHomeMenu();

		if (SoundsManager.manager)
			SoundsManager.manager.PlayMenuMusic();

		if (SoundsManager.manager)
			SoundsManager.manager.PlayAmbiantSound();

		ChickenGFX.manager.SetAnim(0.0f);

		// The play button appears only once a chicken character exists; ChickenHasBeenCreated
		// shows it later otherwise.
		Tools.DisplayButton(playButtonGO, ChickenGFX.manager.character, 0.3f);

		// The spiral is only shown on the first menu visit after launch, read here before the flag
		// is cleared at the end of Start.
		Tools.DisplayButton(Tools.FindChildRecursive(playButtonGO.transform, "spiral").gameObject, FlagsManager.manager.IsFlagUp("APP_HAS_JUST_BEEN_OPEN"));

		// The questionnaire button exists only for beta builds; otherwise it is removed from the
		// scene.
		if (!AppSettings.manager.isBeta)
		{
			Destroy(GameObject.Find("questionnaireButton"));
		}
		else
		{
			//---- if first time in game, display welcome screen
			Tools.FindChildRecursive(GameObject.Find("questionnaireButton").transform, "label2").GetComponent<SpriteText>().Text = "Beta " + AppSettings.manager.appBetaVersion;

			if (FlagsManager.manager.IsFlagUp("APP_HAS_JUST_BEEN_OPEN"))
			{
				// On a beta first launch the home buttons and play button are hidden behind the
				// welcome popup, which then counts as a sub-menu for homeMenuIsDisplayed.
				SetMenuButtons(false);

				Tools.DisplayButton(playButtonGO, false);

				popupWelcomeScreen = Instantiate(PrefabsManager.manager.GetPrefab("MENU_WELCOME_SCREEN")) as GameObject;

				// Routes the popup's home button to this component, where
				// HomeButtonHasBeenHitFromWelcomeScreen restores the home screen.
				Tools.FindChildRecursive(popupWelcomeScreen.transform, "homeButton").GetComponent<UIButton>().scriptWithMethodToInvoke = this;
			}
		}

		// A flag set elsewhere can ask the menu to open straight on the market or species tree; it
		// is cleared first so it acts once.
		if (FlagsManager.manager.IsFlagUp("OPEN_MENU_MARKET"))
		{
			FlagsManager.manager.SetFlag("OPEN_MENU_MARKET", false);
			MenuItemHasBeenChosen(MenuItem.market);
		}
		else if (FlagsManager.manager.IsFlagUp("OPEN_MENU_SPECIESTREE"))
		{
			FlagsManager.manager.SetFlag("OPEN_MENU_SPECIESTREE", false);
			MenuItemHasBeenChosen(MenuItem.speciesTree);
		}
		else if (!AppSettings.manager.isBeta &&
				FacebookCustomManager.manager &&
				FacebookCustomManager.manager.shouldDisplayFacebookConnectWindow)
		{
			OpenFacebookConnectWindow();
		}


		// Collects the UIButton under each non-null entry of listButtonsGO and gives each the tap
		// sound; entries without a UIButton are skipped.
		SetButtonsInputDelegate(listButtonsGO.Where(item => item != null && item.GetComponentInChildren<UIButton>() != null).Select(item => item.GetComponentInChildren<UIButton>()).ToList<UIButton>());

		playButtonGO.GetComponentInChildren<UIButton>().AddInputDelegate(ButtonPressDelegateOK);

		// turn off App start flag
		FlagsManager.manager.SetFlag("APP_HAS_JUST_BEEN_OPEN", false);

		// The change events only fire on later changes, so the current credits and DNA are pushed
		// through the handlers once to fill the labels.
		CreditChanged(CreditsManager.manager.credits, false);
		DnaStrandChanged(CreditsManager.manager.dnaStrand, false);
	}

	//-----

	void ChickenHasBeenCreated()
	{
		// When the chicken is created while a sub-menu is open, the play button stays hidden;
		// returning home re-evaluates it from ChickenGFX.manager.character.
		if (homeMenuIsDisplayed)
		{
			Tools.DisplayButton(playButtonGO, true, 0.3f);
			Tools.DisplayButton(Tools.FindChildRecursive(playButtonGO.transform, "spiral").gameObject, false);

			ChickenGFX.manager.InstantiateGeneseParticles(Camera.main);
		}
	}

	void ChickenNewCharacterIsRequired()
	{
		if (homeMenuIsDisplayed)
		{
			Tools.DisplayButton(playButtonGO, false, 0.3f);
			Tools.DisplayButton(Tools.FindChildRecursive(playButtonGO.transform, "spiral").gameObject, true);
		}
	}

	void Update ()
	{
		// sets logo position according to pub mode
		if (!AppSettings.manager.isBeta && AdManager.manager)
		{
			if (AdManager.manager.noMorePubs)
				logo.position = logoPosNoPub;
			else
				logo.position = logoPosPub;
		}

		timeSpentOnMenu += Time.deltaTime;
		if (homeMenuIsDisplayed)
			timeSpentOnHomeMenu += Time.deltaTime;

		// Flushes the accumulated times to the statistics roughly once per targetFrameRate frames,
		// e.g. every 60th frame at 60 fps, which is about once a second.
		if (Time.frameCount % AppSettings.manager.targetFrameRate == 0)
		{
			StatisticsManager.manager.IncreaseStatistics("STAT_TIME_MENU_HOME_TEMP", timeSpentOnHomeMenu);
			StatisticsManager.manager.IncreaseStatistics("STAT_TIME_MENU_TEMP", timeSpentOnMenu);

			timeSpentOnMenu = 0.0f;
			timeSpentOnHomeMenu = 0.0f;

		}

		// if home is requested from a sub menu then go back to main menu
		if (Input.GetKey(KeyCode.Home) && !homeMenuIsDisplayed)
		{
			HomeButtonHasBeenHit();
		}

		// if lower left back button on Windows 8 is requested
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// Escape quits from the home screen and otherwise behaves like the back button,
			// stepping down one sub-menu.
			if (homeMenuIsDisplayed)
				Application.Quit();
			else
				BackButtonHasBeenHit();
		}
			
	}

	/// <summary>
	/// Destroys the GameObject behind the given item's singleton; each case dereferences that
	/// manager, so the item must currently be open.
	/// </summary>
	void DestroyMenuItem(MenuItem menuItem)
	{
		switch (menuItem)
		{
			case MenuItem.speciesTree:
				Destroy(MenuSpeciesTree.manager.gameObject);
				break;

			case MenuItem.market:
				Destroy(MarketManager.manager.gameObject);
				break;

			case MenuItem.customization:
				Destroy(MenuCharacterCustomization.manager.gameObject);
				break;
			
			case MenuItem.missions:
				Destroy(MissionsPopup.manager.gameObject);
				break;
					
			case MenuItem.options:
				Destroy(MenuOptions.manager.gameObject);
				break;

			case MenuItem.garlezo:
				Destroy(GarlezoMenuPopup.manager.gameObject);
				break;

			case MenuItem.facebookLogin:
				Destroy(FacebookCustomManager_Window.manager.gameObject);
				break;

			case MenuItem.facebookScores:
				Destroy(FacebookScoresWindow.manager.gameObject);
				break;
		}
	}

	/// <summary>
	/// Full-screen items are placed at z=-5 and switch the camera setup and stop the ProfManager
	/// animation. Options, garlezo and the two facebook windows are placed at z=-1 with no camera
	/// change. Every case ends by hiding the home buttons.
	/// </summary>
	void InstantiateMenuItem(MenuItem menuItem, bool enableBackButton)
	{
		switch (menuItem)
		{
			case MenuItem.speciesTree:
				GameObject speciesTree = Instantiate(PrefabsManager.manager.GetPrefab("MENU_SPECIES_TREE")) as GameObject;
				speciesTree.transform.position = new Vector3(0, 0, -5);

				MenuCamera.manager.ApplySetup("TIMEMACHINE");
				ChickenGFX.manager.PositionInHomeMenu();
				ProfManager.manager.StopAnim();
				break;

			case MenuItem.market:
				GameObject market = Instantiate(PrefabsManager.manager.GetPrefab("MENU_MARKET")) as GameObject;

				// Without a back button the item was opened from the home screen, so the home
				// button is the way out.
				if (!enableBackButton)
					DestroyImmediate(Tools.FindChildRecursive(market.transform, "backButton").gameObject);

				market.transform.position = new Vector3(0, 0, -5);

				MenuCamera.manager.ApplySetup("MARKET");
				ProfManager.manager.StopAnim();
				break;
				
			case MenuItem.customization:
				GameObject customizeCharacter = Instantiate(PrefabsManager.manager.GetPrefab("MENU_CHARACTER_CUSTOMIZATION")) as GameObject;

				if (!enableBackButton)
					DestroyImmediate(Tools.FindChildRecursive(customizeCharacter.transform, "backButton").gameObject);

				customizeCharacter.transform.position = new Vector3(0, 0, -5);


				MenuCamera.manager.ApplySetup("CUSTOM");
				ChickenGFX.manager.PositionInCustomizationMenu(true);
				ProfManager.manager.StopAnim();
				break;

			case MenuItem.missions:
				GameObject missions = Instantiate(PrefabsManager.manager.GetPrefab("EZGUI_MISSIONS_POPUP_MENU")) as GameObject;

				if (!enableBackButton)
					DestroyImmediate(Tools.FindChildRecursive(missions.transform, "backButton").gameObject);

				MissionsPopup missionsPopup = missions.GetComponent<MissionsPopup>();

				missionsPopup.transform.position = -5 * Vector3.forward;
				MenuCamera.manager.ApplySetup("MISSIONS");
				ProfManager.manager.StopAnim();
				break;

			case MenuItem.options:
				GameObject options = Instantiate(PrefabsManager.manager.GetPrefab("MENU_OPTIONS")) as GameObject;
				options.transform.position = new Vector3(0, 0, -1);
				break;

			case MenuItem.garlezo:
				GameObject garlezo = Instantiate(PrefabsManager.manager.GetPrefab("MENU_GARLEZO")) as GameObject;
				garlezo.transform.position = new Vector3(0, 0, -1);
				GarlezoMenuPopup garlezoMenuPopup = garlezo.GetComponent<GarlezoMenuPopup>();
				garlezoMenuPopup.text = GarlezoManager.manager.MenuPopupContent();
				garlezoMenuPopup.url = GarlezoManager.manager.urlGarlezoFromMenuPopup;
				break;
			case MenuItem.facebookLogin:
				GameObject facebookLoginPopup = Instantiate(PrefabsManager.manager.GetPrefab("FACEBOOK_CONNECT_WINDOW")) as GameObject;
				facebookLoginPopup.transform.position = new Vector3(0, 0, -1);
				break;
			case MenuItem.facebookScores:
				GameObject facebookScoresWindowPopup = Instantiate(PrefabsManager.manager.GetPrefab("FACEBOOK_SCORES_WINDOW")) as GameObject;
				facebookScoresWindowPopup.transform.position = new Vector3(0, 0, -1);
				break;
		}

		SetMenuButtons(false);
	}

	/// <summary>
	/// A new item replaces the current top rather than layering over it. Example: market then
	/// customization leaves menuItems as [market, customization]. Customization gets a back button
	/// because the stack was non-empty before the push.
	/// </summary>
	void MenuItemHasBeenChosen(MenuItem nextMenuItem)
	{
		// Supprimer l'item courant
		if (menuItems.Count > 0)
		{
			DestroyMenuItem(menuItems[menuItems.Count - 1]);
		}

		InstantiateMenuItem(nextMenuItem, menuItems.Count > 0);
		menuItems.Add(nextMenuItem);
		Tools.DisplayButton(playButtonGO, false, 0.0f);

		// send to Flurry
		FlurryCustomManager.manager.LogEvent("MENU_BUTTON_" + nextMenuItem.ToString().ToUpper());
	}

	//
	// every time the back button is pressed : re diplay previous menu except if it is the home menu
	//

	void BackButtonHasBeenHit()
	{
		FlurryCustomManager.manager.LogEvent("MENU_BUTTON_BACK");

		// With nothing open there is nothing to go back to; only the analytics event is sent.
		if (!(menuItems.Count > 0))
			return;
		
		DestroyMenuItem(menuItems[menuItems.Count - 1]);
		menuItems.RemoveAt(menuItems.Count - 1);

		if (menuItems.Count > 0)
		{
			// The revealed item gets a back button only if another item lies under it. Popping
			// customization from [market, customization] rebuilds market without one.
			InstantiateMenuItem(menuItems[menuItems.Count - 1], menuItems.Count > 1);
		}
		else
		{
			MenuCamera.manager.ApplySetup("HOME");
			SetMenuButtons(true);

			ChickenGFX.manager.PositionInHomeMenu();

			Tools.DisplayButton(playButtonGO, ChickenGFX.manager.character, 0.3f);
			Tools.DisplayButton(Tools.FindChildRecursive(playButtonGO.transform, "spiral").gameObject, !ChickenGFX.manager.character);
			ProfManager.manager.ResumeIdleAnim();
		}
		

		// play sound
		if (SoundsManager.manager)
			SoundsManager.manager.PlaySound("MENU_RETURN");
	}

	//
	// to go back to home menu from any menu item
	//
	
	void HomeButtonHasBeenHit()
	{
		// Supprimer l'item courant
		if (menuItems.Count > 0)
		{
			DestroyMenuItem(menuItems[menuItems.Count - 1]);
		}

		// Only the top item needs destroying because MenuItemHasBeenChosen keeps at most one item
		// instantiated at a time.
		menuItems.Clear();		

		MenuCamera.manager.ApplySetup("HOME");
		SetMenuButtons(true);

		Tools.DisplayButton(playButtonGO, ChickenGFX.manager.character, 0.3f);
		Tools.DisplayButton(Tools.FindChildRecursive(playButtonGO.transform, "spiral").gameObject, !ChickenGFX.manager.character);

		ChickenGFX.manager.PositionInHomeMenu();

		ProfManager.manager.ResumeIdleAnim();

		// play sound
		if (SoundsManager.manager)
			SoundsManager.manager.PlaySound("MENU_RETURN");

		FlurryCustomManager.manager.LogEvent("MENU_BUTTON_HOME");
	}


	//
	// loads the level with selected character
	//

	void PlayButtonHasBeenHit()
	{
		Debug.Log(ChickenGFX.manager.gameplaySetup.ToString());
		ChickenGFX.manager.SendMessage("DestroyAndAddRotateWithFinger", false);

		// Reports the base species name for a reference species or "custom" otherwise, with the
		// accessory count, then loads the "Main" scene through the loading scene.
		FlurryCustomManager.manager.LogStartGame(CharacterCustomization.manager.currentConfig.isReferenceSpecies ? CharacterCustomization.manager.currentConfig.GetBaseSpecies().name : "custom", AccessoriesManager.manager.GetConfigAccessories().Count);
		AsyncSceneLoader.manager.UseLoadingSceneThenLoadNewScene("Main");
	}

	//
	// reserved for future
	//
	
	void InAppButtonHasBeenHit()
	{
	}

	//
	// to manage sound and ambiant sound mute
	//

	void MusicButtonHasBeenHit()
	{
		// Toggles the stored option first so RefreshSoundSourceState reads the new value.
		OptionsManager.manager.SwitchMusic();

		if (SoundsManager.manager)
			SoundsManager.manager.RefreshSoundSourceState("MUSIC");
	}

	void SoundButtonHasBeenHit()
	{
		OptionsManager.manager.SwitchSounds();

		if (SoundsManager.manager)
			SoundsManager.manager.RefreshSoundSourceState("SOUNDS");
	}

	//
	// to manage each menu item when chosen in main menu
	//

	void OptionsButtonHasBeenHit()
	{
		Debug.Log("OptionsButtonHasBeenHit");
		MenuItemHasBeenChosen(MenuItem.options);
	}

	void MissionsButtonHasBeenHit()
	{
		Debug.Log("MissionsButtonHasBeenHit");
		
		// The singleton check keeps repeated taps from opening the same item twice.
		if (!MissionsPopup.manager)
			MenuItemHasBeenChosen(MenuItem.missions);
	}

	void MoreGamesButtonHasBeenHit()
	{
		Debug.Log("MoreGamesButtonHasBeenHit");

		// Only opens the page when some network is reachable; otherwise the tap does nothing.
		if (Application.internetReachability != NetworkReachability.NotReachable)
		{
			FlurryCustomManager.manager.LogEvent("MENU_BUTTON_MORE_GAMES_CLICKED");
			Application.OpenURL(AppSettings.manager.urlOtherGames + AppSettings.manager.moreGamesParametersString);
		}
	}

	void MarketButtonHasBeenHit()
	{
		Debug.Log("MarketButtonHasBeenHit");
		
		if (!MarketManager.manager)
			MenuItemHasBeenChosen(MenuItem.market);
	}

	void CustomizationButtonHasBeenHit()
	{
		Debug.Log("CustomizationButtonHasBeenHit");

		if (!MenuCharacterCustomization.manager)
			MenuItemHasBeenChosen(MenuItem.customization);
	}

	void SpeciesTreeButtonHasBeenHit()
	{
		Debug.Log ("SpeciesTreeButtonHasBeenHit");

		if (!MenuSpeciesTree.manager)
			MenuItemHasBeenChosen(MenuItem.speciesTree);
	}
	
	void QuestionnaireButtonHasBeenHit()
	{
		FlurryCustomManager.manager.LogEvent("MENU_BUTTON_QUESTIONNAIRE");
		Application.OpenURL("http://survey.example/beta");
	}
	
	void HomeButtonHasBeenHitFromWelcomeScreen()
	{
		// Destroying the popup lets homeMenuIsDisplayed become true again so the home screen
		// reacts normally.
		Destroy(popupWelcomeScreen);
		
		SetMenuButtons(true);
		
		Tools.DisplayButton(playButtonGO, ChickenGFX.manager.character, 0.3f);
		Tools.DisplayButton(Tools.FindChildRecursive(playButtonGO.transform, "spiral").gameObject, !ChickenGFX.manager.character);

		// play sound
		if (SoundsManager.manager)
			SoundsManager.manager.PlaySound("MENU_RETURN");

		// welcome popup is closed
		// if facebook Connection window has to be displayed then it is appearing
		if (FacebookCustomManager.manager && FacebookCustomManager.manager.shouldDisplayFacebookConnectWindow)
		{
			OpenFacebookConnectWindow();
		}
	}

	void GarlezoButtonHasBeenHit ()
	{
		Debug.Log("GarlezoButtonHasBeenHit");
		
		if (!GarlezoMenuPopup.manager)
			MenuItemHasBeenChosen(MenuItem.garlezo);
	}
	
	public void FacebookButtonHasBeenHit()
	{
		Debug.Log("FacebookButtonHasBeenHit");

		if (!FacebookScoresWindow.manager)
			MenuItemHasBeenChosen(MenuItem.facebookScores);
	}

	/// <summary>
	/// Public so other components can open the connect window; it goes onto the menu stack like any
	/// other item.
	/// </summary>
	public void OpenFacebookConnectWindow()
	{
		Debug.Log("OpenFacebookConnectWindow");

		if (!FacebookCustomManager_Window.manager)
			MenuItemHasBeenChosen(MenuItem.facebookLogin);
	}

	//--------------------------------  PRIVATES  --------------------------------	


	public enum MenuItem {speciesTree, market, customization, missions, options, garlezo, facebookLogin, facebookScores};
	
	/// <summary>
	/// Set only in Start on a beta first launch; it takes part in the homeMenuIsDisplayed check.
	/// </summary>
	private GameObject popupWelcomeScreen;
}
