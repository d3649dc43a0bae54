/*
 * Drives the species-tree menu screen and keeps its single instance in the static manager field.
 * Start subscribes to chicken-creation and currency events, fits the tree camera to the screen
 * ratio, builds the scroll list through SpeciesTree, then marks and scrolls to the current
 * configuration. Clicking a node spawns a description block whose action button calls back by
 * method name into one of the two "chosen" handlers. Those handlers update the tree selection, the
 * customization config and the displayed chicken, then hide the buttons until ChickenGFX reports a
 * new chicken. Update also adds the time spent here to a statistic.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
using System.Linq.Expressions;
using Random = System.Random;

public class MenuSpeciesTree : MonoBehaviour
{
    /// <summary>
    /// Set on the description block to pick what its button does; it comes back as parms[1] and is
    /// parsed by its name in SpeciesHasBeenChosenFromDescriptionBlock, so renaming a member changes
    /// that parse.
    /// </summary>
    public enum ButtonAction { choose=0, unlock=1, none=2}

    /// <summary>
    /// Singleton assigned in Awake; description block callbacks target this instance through the
    /// script field.
    /// </summary>
    public static MenuSpeciesTree manager;
            
    /// <summary>
    /// Seconds accumulated since the last flush to StatisticsManager in Update.
    /// </summary>
    private float timeSpentOnMenu = 0;


    public UIScrollList listSpeciesTree; 
    /// <summary>
    /// The world-unit offset expressed as a fraction of the list length, computed in Start; e.g. -3
    /// units on a list of size 30 gives -0.1.
    /// </summary>
    private float offsetScrollPosition;
    public float offsetScrollPositionUnityWorldUnits = -3f;

	public List<GameObject> listButtons = new List<GameObject>();	
	
	private GameObject speciesDescrBlockGO;
			
	private Camera cameraSpeciesTree;
    public float cameraSpeciesTreeInitNormViewPortRectWidth; // Needed to take into account the screen ratio

    /// <summary>
    /// Value returned by SpeciesTree.BuildTree, used only as the divisor for offsetScrollPosition.
    /// </summary>
    private float scrollListSize;

    // Custom chicken management
    public UIButton buttonMarket;
    public UIButton buttonCustom;
    /// <summary>
    /// One shared marker that is reparented onto whichever node button is currently selected.
    /// </summary>
    public GameObject selectedConfigFxGO;
	
	// Credits and ADN
    public SpriteText sprTxtCredits, sprTxtADN;
    public SpriteText sprTxtBestScore;
	
	void Awake()
	{
		// Singleton instanciation
		// Note: absolutely needs to be in the 'Awake' function (called even if the GO is disabled), as many other objects will refer to it,
		// even if it not always initialized itself (the 'Start' function is called only when the GO gets enabled)
		if (!manager)		
			manager = this;
		else
		{
			// A later instance removes its own GameObject and stops, so the first manager stays in
			// place.
			Destroy(gameObject);
			return;					
		}			
	}
			
			
	
	//================================================================================
	// Custom chicken management
	//================================================================================
	
	private void SetCustomButton(bool display)
	{
		// The custom button appears only when display is true and at least one node is unlocked.
		Tools.DisplayButton(buttonCustom.gameObject, display & SpeciesTree.manager.atLeastOneNodeUnlocked, 0f);
		
		// 'New' label
		if(display && FlagsManager.manager.DoesFlagExist("FIRST_MUTANT_HAS_JUST_BEEN_UNLOCKED") && FlagsManager.manager.IsFlagUp("FIRST_MUTANT_HAS_JUST_BEEN_UNLOCKED") && !buttonCustom.transform.Find("new"))
		{
			// The Find("new") check in the condition above stops duplicate labels; it relies on
			// the name set on the next line.
			GameObject newLabelGO = Instantiate(PrefabsManager.manager.GetPrefab("EZGUI_NEW_LABEL")) as GameObject;
			newLabelGO.name = "new";
			newLabelGO.transform.parent = buttonCustom.transform;
			newLabelGO.transform.localPosition = new Vector3(5.29f, 0.88f, -0.1f);
			newLabelGO.transform.localEulerAngles = new Vector3(0f, 0f, -17.94f);
			newLabelGO.transform.localScale = Vector3.one * 1.4f;
			
			// Makes the label pulse: scales to 1.1 times its size over one second, then pauses for
			// one second.
			RescaleLoop rescaleLoopScrpt = newLabelGO.AddComponent<RescaleLoop>();
			rescaleLoopScrpt.durationAnimLoop = 1f;
			rescaleLoopScrpt.durationPause = 1f;
			rescaleLoopScrpt.targetScaleCoef = 1.1f;
		}		
	}		

	/// <summary>
	/// Reacts to PRESS events only; the sound plays only if a SoundsManager exists.
	/// </summary>
	private void ButtonPressDelegate(ref POINTER_INFO ptr) 
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS) 
		{	
            if(SoundsManager.manager)
				SoundsManager.manager.PlaySound("MENU_OK");				
		}
	}	
	
	/// <summary>
	/// The parameter hides the listButtons field; it takes the UIButton components, not their
	/// GameObjects.
	/// </summary>
	internal void SetButtonsInputDelegate(List<UIButton> listButtons)
	{
		foreach(UIButton myButton in listButtons)
		{	
			myButton.AddInputDelegate(ButtonPressDelegate);		
		}
	}
    	
    
    //================================================================================
    // Credits and ADN
    //================================================================================
    #region Credits and ADN
    
    private void ADNChanged(int newAdnValue, bool isGreater)
    {
        // Formats with group separators and no decimals in the current language culture, e.g.
        // 12345 shows as 12,345 in an English culture.
        sprTxtADN.Text = newAdnValue.ToString("N0", LANG.manager.cultureInfo);
    }

    private void CreditChanged(float newCreditValue, bool isGreater)
    {
         sprTxtCredits.Text = newCreditValue.ToString("N0", LANG.manager.cultureInfo);
    }

    #endregion
    
    //================================================================================
    // selection effect
    //================================================================================
    #region Selection effect
    
    private void SetSelectedConfigFxGO(bool display, GameObject parentGO)
    {
        // Hides or shows the marker; with a null parent it stays where it is, which is how Start
        // hides it.
        selectedConfigFxGO.renderer.enabled = display;
        if (parentGO)
        {
            selectedConfigFxGO.transform.parent = parentGO.transform;
            selectedConfigFxGO.transform.localPosition = new Vector3(0.0f, 0.0f, -0.2f);
        }
    }
	
	#endregion
    
    //================================================================================
    // Buttons & events
    //================================================================================
    #region Buttons & events

    private void SetButtons(bool display)
    {
    	// Shows or hides every button in listButtons, then the custom button under its own extra
    	// conditions.
    	Tools.DisplayButtons(listButtons, display, 0.3f);
        SetCustomButton(display);
    }

    /// <summary>
    /// Handler for onChickenHasBeenCreated; the chosen handlers hide the buttons with
    /// SetButtons(false), and this puts them back once the event fires.
    /// </summary>
    private void ChickenGFXHasBeenCreated()
    {
        SetButtons(true);
        ChickenGFX.manager.InstantiateGeneseParticles(Camera.main);
    }

    /// <summary>
    /// Removes the three handlers added in Start, so the managers stop calling into this destroyed
    /// menu.
    /// </summary>
    void OnDestroy()
	{
        ChickenGFX.manager.onChickenHasBeenCreated -= ChickenGFXHasBeenCreated;
		
		// Currency management
		CreditsManager.manager.onCreditChanged -= CreditChanged;
        CreditsManager.manager.onDnaStrandChanged -= ADNChanged;
	}

    #endregion


    //================================================================================
    // Monobehaviour implements
    //================================================================================
    #region Monobehaviour implements

    void Start()
    {
        ChickenGFX.manager.onChickenHasBeenCreated += ChickenGFXHasBeenCreated;

        // Event to update the credit
        CreditsManager.manager.onCreditChanged += CreditChanged;
        CreditsManager.manager.onDnaStrandChanged += ADNChanged;
        // Pushes the current values once so the labels are filled before any change event arrives.
        CreditChanged(CreditsManager.manager.credits, false);
        ADNChanged(CreditsManager.manager.dnaStrand, false);    

        // Camera initialization
        cameraSpeciesTree = GameObject.Find("CameraSpeciesTree").camera;
        // Scales the width by 4/3 divided by the screen aspect; at 16:9 the factor is
        // 1.3333/1.7778 = 0.75, so a width of 1.0 becomes 0.75, and at 4:3 it stays unchanged.
        cameraSpeciesTree.rect = new Rect(cameraSpeciesTree.rect.x, cameraSpeciesTree.rect.y, cameraSpeciesTreeInitNormViewPortRectWidth * 1.3333334f / ((float)Screen.width / (float)Screen.height), cameraSpeciesTree.rect.height);
        cameraSpeciesTree.enabled = true;
		
		// Setup speciesTree
		#region
        scrollListSize = SpeciesTree.manager.BuildTree(listSpeciesTree);			
				
        // Has to run after BuildTree, since it divides by the size that call returns.
        offsetScrollPosition = offsetScrollPositionUnityWorldUnits / scrollListSize;	
		#endregion
				
		// Character creation		
        if (ChickenGFX.manager.character)
        {
            // If a chicken already exists, the buttons show at once; otherwise they stay hidden
            // until ChickenGFXHasBeenCreated runs.
            SetButtons(true);
        }
        else
        {
            SetButtons(false);
        }
        
        // SpeciesTree initialization
        SetSelectedConfigFxGO(false, null);

		// A reference species is selected by its base species name and the list scrolls to its
		// node; a custom config is keyed by its config string without sequence number and no
		// scroll is done.
		if(CharacterCustomization.manager.currentConfig.isReferenceSpecies)
		{
			SpeciesTree.manager.strSelectedSpeciesInTree = CharacterCustomization.manager.currentConfig.GetBaseSpecies().name;
			// SetSelectedNode reads only its second argument, so the empty first one has no
			// effect.
			SetSelectedNode(string.Empty, SpeciesTree.manager.strSelectedSpeciesInTree);
	
			// The node button is dereferenced directly, so the base species must have a node in
			// the built tree.
			listSpeciesTree.ScrollListTo(SpeciesTree.manager.GetNodeButtonFromName(SpeciesTree.manager.strSelectedSpeciesInTree).scrollPos + offsetScrollPosition);						
		}
		else
		{
			SpeciesTree.manager.strSelectedSpeciesInTree = CharacterCustomization.manager.currentConfig.strConfigWOSeqNumber;
			SetSelectedNode(string.Empty, SpeciesTree.manager.strSelectedSpeciesInTree);						
		}
		
        // Setup statistics
        sprTxtBestScore.Text = CreditsManager.manager.highscoreDistance.ToString("N0", LANG.manager.cultureInfo) + " m";
        
		// Adds the press sound to every button except null entries, the object named homeButton
		// and objects with no UIButton in their children.
		SetButtonsInputDelegate((from item in listButtons
            where item != null && !item.name.Equals("homeButton") && item.GetComponentInChildren<UIButton>() != null select item.GetComponentInChildren<UIButton>()).ToList());	
		
		
	}	

    void Update()
	{		
		timeSpentOnMenu += Time.deltaTime;
		
		// Every x frames, store the (approximate) time spent on Menu during x frames
		if((Time.frameCount % AppSettings.manager.targetFrameRate) == 0)
		{
			// Flushes every targetFrameRate frames, e.g. at frames 30, 60, 90 for a target of 30;
			// the stored value is summed deltaTime, so it stays in real seconds even when frames
			// run slower.
			StatisticsManager.manager.IncreaseStatistics("STAT_TIME_MENU_SPECIESTREE_TEMP", timeSpentOnMenu);
			timeSpentOnMenu = 0;
		}
	}
	
	#endregion
    
    
    //================================================================================
    // Graphical events
    //================================================================================
    #region Graphical events
    
    private void SetSelectedNode(string previousSpecies, string nextSpecies)
    {
        // Keys containing "|" are custom configs and are looked up by config; others by species
        // name. If nothing is found, the marker stays where it was.
        if (nextSpecies.Contains("|"))
        {
            SpeciesTree.SpeciesTreeNodeButton customChickenButton = SpeciesTree.manager.GetNodeButtonFromCustomConfig(nextSpecies);
            if (customChickenButton != null)
            {
                SetSelectedConfigFxGO(true, customChickenButton.button.gameObject);
            }
        }
        else
        {
            SpeciesTree.SpeciesTreeNodeButton speciesTreeNode = SpeciesTree.manager.GetNodeButtonFromName(nextSpecies);
            if (speciesTreeNode != null)
            {
                SetSelectedConfigFxGO(true, speciesTreeNode.button.gameObject);
            }
        }
    }
    
    private void NodeButtonHasBeenClicked(string nodeName)
    {
        Debug.Log(nodeName + "  button has been clicked      scrollList scrollValue = " + listSpeciesTree.ScrollPosition);
			
        if (nodeName.Contains("|"))
        {
            // Only one description block exists at a time: the previous one is destroyed before a
            // new one is made.
            Destroy(speciesDescrBlockGO);
            speciesDescrBlockGO = Instantiate(PrefabsManager.manager.GetPrefab("EZGUI_SPECIES_DESCR_BLOCK")) as GameObject;
            // Places the block one unit lower in z than the menu, keeping its x and y from the
            // prefab.
            speciesDescrBlockGO.transform.position = new Vector3(speciesDescrBlockGO.transform.position.x, speciesDescrBlockGO.transform.position.y, manager.transform.position.z - 1);
            speciesDescrBlockGO.transform.parent = transform;
			
            DescriptionActionBlock descrActionBlockScript = speciesDescrBlockGO.GetComponent<DescriptionActionBlock>();
            // Custom configs are always offered as "choose" with no species; the config string
            // travels in customConfig.
            descrActionBlockScript.buttonAction = ButtonAction.choose;
            descrActionBlockScript.species = null;
            descrActionBlockScript.customConfig = nodeName;
            descrActionBlockScript.script = manager;
            // The block calls back by method name, so renaming the handler breaks the link without
            // a compile error.
            descrActionBlockScript.method = "CustomConfigHasBeenChosenFromDescriptionBlock";
			
            // Scrolls to the offset alone, which is near the start of the list.
            listSpeciesTree.ScrollListTo(offsetScrollPosition);
        }
        else
        {
            Destroy(speciesDescrBlockGO);
            speciesDescrBlockGO = Instantiate(PrefabsManager.manager.GetPrefab("EZGUI_SPECIES_DESCR_BLOCK")) as GameObject;
            speciesDescrBlockGO.transform.position = new Vector3(speciesDescrBlockGO.transform.position.x, speciesDescrBlockGO.transform.position.y, manager.transform.position.z - 1);
            speciesDescrBlockGO.transform.parent = transform;

            DescriptionActionBlock descrActionBlockScript = speciesDescrBlockGO.GetComponent<DescriptionActionBlock>();
            
            SpeciesTreeSetup.Species species = SpeciesTree.manager.GetNode(nodeName).species;			
            // Unlocked and not selected gives choose; unlocked and selected gives none; locked
            // gives unlock only if the species is next unlockable and affordable. For example, a
            // cost of 50 with 40 DNA gives none.
            if(SpeciesTree.manager.IsNodeUnlocked(species.id))
            {
                if(!SpeciesTree.manager.IsNodeSelected(species.name))
                {
                    descrActionBlockScript.buttonAction = ButtonAction.choose; // Not selected node
                }
                else
                {
                    descrActionBlockScript.buttonAction = ButtonAction.none; // Selected node
                }
            }
            else // Locked
            {
                if(SpeciesTree.manager.GetNextUnlockableSpecies().Contains(species) && (species.cost <= CreditsManager.manager.dnaStrand))
                {
                    descrActionBlockScript.buttonAction = ButtonAction.unlock;
                }
                else
                {
                    descrActionBlockScript.buttonAction = ButtonAction.none;
                }
            }
                
            descrActionBlockScript.species = species;
            descrActionBlockScript.script = manager;
            descrActionBlockScript.method = "SpeciesHasBeenChosenFromDescriptionBlock";
			
			// On this species branch the click sound plays here; the custom branch above plays
			// none.
			if(SoundsManager.manager)
				SoundsManager.manager.PlaySound("MENU_OK");				
				
            listSpeciesTree.ScrollListTo(SpeciesTree.manager.GetNodeButtonFromName(nodeName).scrollPos + offsetScrollPosition);
        }
    }

    /// <summary>
    /// parms[0] carries the string stored in customConfig by NodeButtonHasBeenClicked.
    /// </summary>
    private void CustomConfigHasBeenChosenFromDescriptionBlock(object[] parms)
    {
        string customConfig = System.Convert.ToString(parms[0]);	

        // The marker is moved before strSelectedSpeciesInTree takes the new value.
        SetSelectedNode(SpeciesTree.manager.strSelectedSpeciesInTree, customConfig);
        SpeciesTree.manager.strSelectedSpeciesInTree = customConfig;
		
		// The config is read into a local, changed, and assigned back as a whole; SetConfig below
		// then reads its strConfigWOSeqNumber.
		CharacterCustomization.CustomConfig tempConfig = CharacterCustomization.manager.currentConfig;	
		tempConfig.strConfig = "-1|" + customConfig;
        CharacterCustomization.manager.currentConfig = tempConfig;
		
        ChickenGFX.manager.SetConfig(CharacterCustomization.manager.currentConfig.strConfigWOSeqNumber, true);
        // The buttons stay hidden until the chicken-created event brings them back.
        SetButtons(false);
    }

    private void SpeciesHasBeenChosenFromDescriptionBlock(object[] parms)
    {
		// parms[1] is converted to a string and parsed by enum name, so a string matching no
		// member makes Enum.Parse throw.
		SpeciesTreeSetup.Species species = parms[0] as SpeciesTreeSetup.Species;	
		ButtonAction buttonAction = (ButtonAction) Enum.Parse(typeof(ButtonAction), System.Convert.ToString(parms[1]));

        if (species != null) 
        {
            // A/ Unlock the species
            if (buttonAction == ButtonAction.unlock && (CreditsManager.manager.dnaStrand >= species.cost))
            {
                // DNA is checked again at this point. The order is: record the unlock, update the
                // icon, remove the cost label, redraw the links, then debit the cost.
                SpeciesTree.manager.AddUnlockedNode(species.id);
                SpeciesTree.manager.SetSpeciesTreeNodeButtonIcone(species);
                SpeciesTree.manager.EraseSpeciesTreeNodeButtonANDCost(species);
                SpeciesTree.manager.InstantiateTreeLinks();
			
                // Remove dna from the player's account
                CreditsManager.manager.dnaStrand -= species.cost;

				// Setup flag to indicate that user has unlocked a species
				if(!FlagsManager.manager.DoesFlagExist("FIRST_MUTANT_HAS_JUST_BEEN_UNLOCKED"))
					FlagsManager.manager.SetFlag("FIRST_MUTANT_HAS_JUST_BEEN_UNLOCKED", true);

				// Flurry reporting	
				FlurryCustomManager.manager.LogSpeciesUnlocked(species.name);
				// Checked after AddUnlockedNode, so the unlock just made counts toward all nodes
				// being unlocked.
				if(SpeciesTree.manager.allNodesUnlocked)
				{
					FlurryCustomManager.manager.LogAllSpeciesUnlocked();
				}	
            }
            
            // B/ Select a species = 0) it has just been unlodck  or  1) it has to be selected (selections in FoldOut or select a just specie)
            if(SpeciesTree.manager.IsNodeUnlocked(species.id))
            {
                // Runs for a species that was just unlocked above as well as for one that was
                // already unlocked.
                SetSelectedNode(SpeciesTree.manager.strSelectedSpeciesInTree, species.name);
				SpeciesTree.manager.strSelectedSpeciesInTree = species.name;
				
				CharacterCustomization.CustomConfig tempConfig = CharacterCustomization.manager.currentConfig;
				tempConfig.strConfig = "-1|" + CharacterCustomization.manager.GetReferenceConfigString(species.name);
				CharacterCustomization.manager.currentConfig = tempConfig;
				
                 // A fresh unlock calls SetConfig with false and plays the egg-crack cinematic; a
                 // plain switch passes true with no cinematic.
                 if(buttonAction == ButtonAction.unlock)
                {
                    // Choose an earlu species because they have just unlocke
                    ChickenGFX.manager.SetConfig(CharacterCustomization.manager.currentConfig.strConfigWOSeqNumber, false);
					
				    Instantiate(PrefabsManager.manager.GetPrefab("CINEMATICS_EGG_CRACK"));				
                }
                else // Swith species in the species tree
                {
                    ChickenGFX.manager.SetConfig(CharacterCustomization.manager.currentConfig.strConfigWOSeqNumber, true);
                }
                SetButtons(false);
            }				            
        }
    }
	
    private void HomeButtonHasBeenHit()
    {
        // Menu handles the message; the tree camera is turned off afterwards, and Start turns it
        // back on.
        Menu.manager.SendMessage("HomeButtonHasBeenHit");
		
		cameraSpeciesTree.enabled = false;
    }
	
    private void MarketButtonHasBeenHit()
    {
        Menu.manager.SendMessage("MenuItemHasBeenChosen", Menu.MenuItem.market);
    }	

    private void CustomButtonHasBeenHit()
	{
        // Lowering the flag stops SetCustomButton from adding the "new" label again.
        FlagsManager.manager.SetFlag("FIRST_MUTANT_HAS_JUST_BEEN_UNLOCKED", false);
        Menu.manager.SendMessage("MenuItemHasBeenChosen", Menu.MenuItem.customization);
	}
			
	private void PlayButtonHasBeenHit()
	{
		Menu.manager.SendMessage("PlayButtonHasBeenHit");
	}

    private void MissionsButtonHasBeenHit()
    {
        Menu.manager.SendMessage("MenuItemHasBeenChosen", Menu.MenuItem.missions);
    }
    #endregion
}
