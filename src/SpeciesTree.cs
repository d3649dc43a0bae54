/*
 * Keeps one persistent copy of the species unlock tree. Its Start coroutine downloads the tree
 * setup from an asset bundle, builds one node per species and then raises isReady, and every query
 * that reads treeSetup depends on that. Unlock progress lives only in PlayerPrefs as a
 * '|'-separated id string, which is parsed again on each query. BuildTree lays out the
 * custom-config and species buttons under one scroll-list item, and InstantiateTreeLinks draws
 * solid or dotted segments from each species button to its parents. GetChickenGameplaySetup turns
 * a customization into gameplay values, taking each body part's values from the species chosen for
 * that part.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class SpeciesTree : MonoBehaviour
{
	/// <summary>
	/// Set by the first Awake; any later instance destroys itself, so this is the copy other
	/// scripts and InstantiateTreeLinks reach.
	/// </summary>
	public static SpeciesTree manager;
	
	[HideInInspector]
	public SpeciesTreeSetup treeSetup;
	
	public string			speciesTreeAssetBundleName;
	public Vector3			treePosOffset;
	/// <summary>
	/// Added to treePosOffset in BuildTree only when at least one saved custom config is shown,
	/// which moves the species nodes away from the custom row.
	/// </summary>
	public Vector3			addTreePosOffsetIfCustoms = new Vector3(0f, 6f, 0f);
	/// <summary>
	/// Used both as the icon scale and as the radius left empty around each button when links are
	/// drawn.
	/// </summary>
	public float			speciesIconeSize;
	/// <summary>
	/// When set, unlocks are reset to "0" on start-up, as AppSettings resetData does.
	/// </summary>
	public bool				debugResetUnlockedNodes;	
	
	[HideInInspector]
	public bool				isReady;
	
	private List<SpeciesTreeNode>			listSpeciesTreeNode = new List<SpeciesTreeNode>();
	private List<SpeciesTreeNodeButton>		listSpeciesTreeButtons = new List<SpeciesTreeNodeButton>();
	/// <summary>
	/// Backing list for unlockedNodesStringList. It is cleared and refilled on every read, so a
	/// reference a caller keeps changes under it.
	/// </summary>
	private List<int> 						_unlockedNodesStringList = new List<int>();
	
	/// <summary>
	/// Link segments made by InstantiateTreeLinks, kept so that the next call can destroy them
	/// first.
	/// </summary>
	private List<GameObject>				listLinks = new List<GameObject>();
	
	/// <summary>
	/// Creates a fresh ChickenGameplaySetup and fills it by reflection over its non-public instance
	/// members. A member is set only when GetBodyPart maps its name to a part and the config names
	/// a species for that part. The value then comes from that species' own gameplay setup, so
	/// different parts can draw from different species. Skipped members keep whatever
	/// CreateInstance gave them, and treeSetup must already be loaded.
	/// </summary>
	public ChickenGameplaySetup GetChickenGameplaySetup(CharacterCustomization.CustomConfig config)
	{		
		ChickenGameplaySetup instance = (ChickenGameplaySetup)ScriptableObject.CreateInstance(typeof(ChickenGameplaySetup));
		System.Reflection.MemberInfo[] members = instance.GetType().GetMembers(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
		foreach( System.Reflection.MemberInfo member in members ) 
		{
			// Find part name
			string strPart = ChickenGameplaySetup.GetBodyPart(member.Name);
			if(string.IsNullOrEmpty(strPart))
			{
				continue;
			}
			
			string strSpecies = config.GetSpecies(strPart);
			if(string.IsNullOrEmpty(strSpecies))
			{
				continue;
			}
						
			instance.SetParamValue(member.Name, treeSetup.GetParamValueForSpecies(strSpecies, member.Name));
		}
		return instance;
	}
		
	/// <summary>
	/// Stored in PlayerPrefs. The getter first writes "base" when no value exists, so a read never
	/// meets a missing key.
	/// </summary>
	public string strSelectedSpeciesInTree
	{
		get
		{		
			if(!PlayerPrefs.HasKey("SPECIES_TREE_SELECTED_SPECIES"))
			{
				strSelectedSpeciesInTree = "base";					
			}			
			return PlayerPrefs.GetString("SPECIES_TREE_SELECTED_SPECIES");
		}
		set
		{
			PlayerPrefs.SetString("SPECIES_TREE_SELECTED_SPECIES", value);
		}
	}
		
    /// <summary>
    /// Returns null when no species has exactly this name, compared case-sensitively.
    /// </summary>
    public SpeciesTreeSetup.Species GetSpecies(string speciesName)
    {	
		return treeSetup.listSpecies.Find(t => t.name.Equals(speciesName));
    }
	
	
	public List<SpeciesTreeSetup.Species> GetUnlockedSpeciesList()
	{
		IEnumerable<SpeciesTreeSetup.Species> items = from species in treeSetup.listSpecies
			  where IsNodeUnlocked(species.id)
			  select species;			
					
		return items.ToList();
	}
	
	/// <summary>
	/// Steps through listSpecies by increment from the named species, wrapping at both ends, until
	/// a position passes IsNodeUnlocked; the list position itself is passed as the id. With 5
	/// species, going from index 0 by -1 gives -1, then 5 + -1 = 4; going from 4 by +1 gives 5 % 5
	/// = 0. A negative step is wrapped only once, so it wraps correctly only for steps greater than
	/// -Count.
	/// </summary>
	public SpeciesTreeSetup.Species GetFollowingUnlockedSpecies(string speciesName, int increment)
	{
		// If the name is not found, Find returns null and IndexOf looks for null, which gives -1
		// unless the list holds a null entry, so the walk starts just before index 0.
		int currSpeciesIndex = treeSetup.listSpecies.IndexOf(treeSetup.listSpecies.Find(t => t.name.Equals(speciesName)));
		
		do
		{	
			currSpeciesIndex += increment;
			
			if(currSpeciesIndex < 0)
			{
				currSpeciesIndex = treeSetup.listSpecies.Count + currSpeciesIndex;
			}
			else
			{			
				currSpeciesIndex = (currSpeciesIndex)%treeSetup.listSpecies.Count;
			}
			
		} while(!IsNodeUnlocked(currSpeciesIndex));
		
		return treeSetup.listSpecies[currSpeciesIndex];
	}
	
    public string baseSpecies 
	{
		get{return treeSetup.baseSpecies;}
	}
	 
	#region NODES
	/// <summary>
	/// Unlocked ids joined by '|', for example "0|3|7". A missing key is first stored as "0", so a
	/// fresh or reset save holds only node 0.
	/// </summary>
	internal string unlockedNodesString
	{
		get
		{
			if(!PlayerPrefs.HasKey("SPECIESTREE_UNLOCKEDNODES"))
			{
				PlayerPrefs.SetString("SPECIESTREE_UNLOCKEDNODES", "0");
			}
			return PlayerPrefs.GetString("SPECIESTREE_UNLOCKEDNODES");
		}
		set
		{
			PlayerPrefs.SetString("SPECIESTREE_UNLOCKEDNODES", value);
		}
	}
		
	internal List<int> unlockedNodesStringList
	{
		get
		{
			_unlockedNodesStringList.Clear();
			// Each piece must parse as an int; int.Parse throws on an empty piece, such as one
			// left by a trailing '|'.
			string[] tab = unlockedNodesString.Split(new char[]{'|'});
			foreach(string s in tab)
			{				
				_unlockedNodesStringList.Add(int.Parse(s));
			}
			return _unlockedNodesStringList;
		}
	}
	
	public bool	onlyOneNodeUnlocked
	{
		get
		{
			// For example "0|3" parses to two entries, giving true.
			return unlockedNodesStringList.Count == 2; // 0 is always unlocked 
		}
	}
	
	public bool	allNodesUnlocked
	{
		get
		{			
			// Counts are compared, not ids; AddUnlockedNode skips duplicates, so entries added
			// through it stay one per id.
			return unlockedNodesStringList.Count == treeSetup.listSpecies.Count;
		}
	}
	
	public bool	atLeastOneNodeUnlocked
	{
		get
		{
			return unlockedNodesStringList.Count > 1; // 0 is always unlocked 
		}
	}
	
	/// <summary>
	/// Appends "|id" only when the id is absent, so "0" plus 3 becomes "0|3" and adding 3 again
	/// changes nothing. The setter writes the result straight to PlayerPrefs.
	/// </summary>
	public void AddUnlockedNode(int unlockedNodeId)
	{
		if(!unlockedNodesStringList.Contains(unlockedNodeId))
		{
			unlockedNodesString += "|"+unlockedNodeId;			
		} 
	}
	
    /// <summary>
    /// Reads and parses the PlayerPrefs string on every call, so a query over all species parses it
    /// once per species.
    /// </summary>
    internal bool IsNodeUnlocked(int id)
    {		
		return unlockedNodesStringList.Contains(id);
    }
	
	/// <summary>
	/// A node without parents counts as having all its parents unlocked.
	/// </summary>
	internal bool ParentsAreUnlocked(SpeciesTreeNode node)
	{
		foreach(int id in node.species.parents)
		{
			if(!IsNodeUnlocked(id))
				return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// A node without parents returns false, so a root species is offered as unlockable only if it
	/// is already unlocked.
	/// </summary>
	internal bool AtLeastOneParentUnlocked(SpeciesTreeNode node)
	{
		foreach(int id in node.species.parents)
		{
			if(IsNodeUnlocked(id))
				return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// The same test as the node overload, but it takes the species directly, for
	/// GetNextUnlockableSpecies.
	/// </summary>
	internal bool AtLeastOneParentUnlocked(SpeciesTreeSetup.Species species)
	{
		foreach(int id in species.parents)
		{
			if(IsNodeUnlocked(id))
				return true;
		}
		
		return false;
	}
	
	
	/// <summary>
	/// Counts the unlockable species whose cost alone fits in dnaStrands; costs are not summed.
	/// With 10 strands and candidates costing 5, 8 and 12, the result is 2, even though 5 and 8
	/// together exceed 10.
	/// </summary>
	public int	CanAffordToUnlockSpecies(int dnaStrands)
	{
		int result = 0;
		
		foreach(SpeciesTreeSetup.Species s in GetNextUnlockableSpecies())
		{
			if(s.cost <= dnaStrands)
			{
				result ++;
			}
		}
		
		return result;
	}
	
	/// <summary>
	/// The frontier of the tree: species still locked that have at least one unlocked parent, in
	/// listSpecies order.
	/// </summary>
	public List<SpeciesTreeSetup.Species> GetNextUnlockableSpecies()
	{		
		IEnumerable<SpeciesTreeSetup.Species> items = from species in treeSetup.listSpecies
			  where ( (!IsNodeUnlocked(species.id)) && 
					 (AtLeastOneParentUnlocked(species)) )
			  select species;
					
		return items.ToList();
	}
	
	/// <summary>
	/// The same frontier, but over the nodes built by InitSpeciesTreeFromSetup, so it is empty
	/// before Start has made them.
	/// </summary>
	public List<SpeciesTreeNode> GetNextUnlockableNodes()
	{
		IEnumerable<SpeciesTreeNode> items = from node in listSpeciesTreeNode
			  where ( (!IsNodeUnlocked(node.species.id)) && 
					 (AtLeastOneParentUnlocked(node)) )
			  select node;
					
		return items.ToList();
	}
	
    /// <summary>
    /// Returns null when no node has this id. InstantiateTreeLinks uses the result directly, so
    /// every parent id must name a species.
    /// </summary>
    private SpeciesTreeNode GetNode(int id)
    {
		return (from baseNode in listSpeciesTreeNode where baseNode.species.id.Equals(id) select baseNode).FirstOrDefault();
    }
	
	public SpeciesTreeNode GetNode(string name)
	{
		return (from baseNode in listSpeciesTreeNode where baseNode.species.name.Equals(name) select baseNode).FirstOrDefault();
	}
	
	/// <summary>
	/// Species buttons are named after their species and custom buttons "custom_" plus an index, so
	/// this finds either kind.
	/// </summary>
	public SpeciesTreeNodeButton GetNodeButtonFromName(string name)
	{
		return (from baseNode in listSpeciesTreeButtons where baseNode.button.name.Equals(name) select baseNode).FirstOrDefault();
	}
	
	/// <summary>
	/// Species buttons carry an empty customConfig, so only custom-config buttons match a non-empty
	/// string.
	/// </summary>
	public SpeciesTreeNodeButton GetNodeButtonFromCustomConfig(string customConfig)
	{
		return (from baseNode in listSpeciesTreeButtons where baseNode.customConfig.Equals(customConfig) select baseNode).FirstOrDefault();
	}
	
	public bool IsNodeSelected(string name)
	{
		return strSelectedSpeciesInTree.Equals(name);
	}
	
	/// <summary>
	/// Returns the nodes that list the parent's id among their own parents.
	/// </summary>
	private List<SpeciesTreeNode> GetNodeChildren(SpeciesTreeNode parent)
	{
		List<SpeciesTreeNode> item = (from baseNode in listSpeciesTreeNode where baseNode.species.parents.Contains(parent.species.id) select baseNode).ToList();
		
		return item == null ? new List<SpeciesTreeNode>() : item;
	}
			
	/// <summary>
	/// Holds one species from the setup; InitSpeciesTreeFromSetup makes one per species.
	/// </summary>
	public class SpeciesTreeNode
	{
		public SpeciesTreeSetup.Species species;
		
		public SpeciesTreeNode(SpeciesTreeSetup.Species species)
		{
			this.species = species;
		}
	}
	
	/// <summary>
	/// Pairs a scroll-list button with its normalised vertical position and, for custom configs,
	/// the config string without its sequence number.
	/// </summary>
	public class SpeciesTreeNodeButton
	{
		public UIButton button;
		/// <summary>
		/// 0 at the lowest laid-out button and 1 at the highest.
		/// </summary>
		public float scrollPos;
		public string customConfig;
		
		public SpeciesTreeNodeButton(UIButton button, string customConfig = "")
		{
			this.button = button;
			this.customConfig = customConfig;
		}
	}
	
	/// <summary>
	/// Appends without clearing. Start calls it once, after treeSetup is assigned, and another call
	/// would add every node a second time.
	/// </summary>
	private void InitSpeciesTreeFromSetup()
	{	
		foreach(SpeciesTreeSetup.Species s in treeSetup.listSpecies)
		{			
			SpeciesTreeNode node = new SpeciesTreeNode(s);
			listSpeciesTreeNode.Add(node);
		}
	}
	
	#endregion // NODES
	
	#region GUI
	/// <summary>
	/// Replaces the icon graphic on a species' button: the coloured prefab when the species is
	/// unlocked, the black one otherwise. Nothing happens if the button is not in the list yet, so
	/// BuildTree registers each button before calling this.
	/// </summary>
	public void SetSpeciesTreeNodeButtonIcone(SpeciesTreeSetup.Species species)
	{
		SpeciesTreeNodeButton nodeButton = GetNodeButtonFromName(species.name);
		
		if(nodeButton == null)
			return;
		
		Transform prevIcone = Tools.FindChildRecursive(nodeButton.button.transform, "iconeGFX");
		if(prevIcone)
		{
			// Destroy takes effect at the end of the frame, so the old icon briefly exists beside
			// the new one.
			GameObject.Destroy(prevIcone.gameObject);			
		}
		
		GameObject icone;
		if(IsNodeUnlocked(species.id))
		{			
			icone = GameObject.Instantiate(species.iconePrefab) as GameObject;
		}
		else
		{
			icone = GameObject.Instantiate(species.iconeBlackPrefab) as GameObject;
		}	
		
		icone.name = "iconeGFX";
		icone.transform.parent = Tools.FindChildRecursive(nodeButton.button.transform, "icone");
		icone.transform.localPosition = Vector3.zero;			
		// Scales the icon to speciesIconeSize, the same size InstantiateTreeLinks keeps clear
		// around each button.
		icone.transform.localScale = speciesIconeSize * Vector3.one;
		icone.layer = LayerMask.NameToLayer("guiSpeciesTree");
	}
	
	/// <summary>
	/// Removes the cost label and chromosome icon from a species button; a child that is already
	/// gone is skipped.
	/// </summary>
	public void EraseSpeciesTreeNodeButtonANDCost(SpeciesTreeSetup.Species species)
	{
		SpeciesTreeNodeButton nodeButton = GetNodeButtonFromName(species.name);
		
		if(nodeButton == null)
			return;
		
		Transform chromoIcone = Tools.FindChildRecursive(nodeButton.button.transform, "chromosomeIcone");
		if(chromoIcone)
		{
			GameObject.Destroy(chromoIcone.gameObject);			
		}
		
		Transform chromoLabel = Tools.FindChildRecursive(nodeButton.button.transform, "chromosomeLabel");
		if(chromoLabel)
		{
			GameObject.Destroy(chromoLabel.gameObject);			
		}
	}
	
	/// <summary>
	/// Destroys the previous segments, then draws links from each species button to each of its
	/// parents. A link is solid when the species is unlocked or next unlockable, and dotted
	/// otherwise.
	/// </summary>
	public void InstantiateTreeLinks()
	{
		foreach(GameObject link in listLinks)
		{
			GameObject.Destroy(link);
		}
		listLinks.Clear();
		
		foreach(SpeciesTreeNodeButton nodeButton in listSpeciesTreeButtons)
		{
			// Custom-config buttons stand for no species and have no parents.
			if(nodeButton.button.name.Contains("custom"))
					continue;
			
			// Button names equal species names, so this lookup depends on the names BuildTree
			// gives.
			SpeciesTreeNode node = GetNode(nodeButton.button.name);
			
			// Dotted link ?
			bool solidLink = IsNodeUnlocked(node.species.id) || manager.GetNextUnlockableSpecies().Contains(node.species);			
			
			foreach(int parentUID in node.species.parents)
			{
				SpeciesTreeNode parentNode = GetNode(parentUID);
				SpeciesTreeNodeButton parentNodeButton = (from n in listSpeciesTreeButtons where n.button.name.Equals(parentNode.species.name) select n).FirstOrDefault();
				// World-space vector from this button to the parent's button.
				Vector3 nodeToParentVec = parentNodeButton.button.transform.position - nodeButton.button.transform.position;
				
				// The length left to cover once one icon size is removed at each end.
				float parentDistance = nodeToParentVec.magnitude - 2f * speciesIconeSize;
							
				float offset = 0f;
				float currDistance = 0f;
				
				// Dotted links draw only on even steps; odd steps leave a gap as long as the last
				// segment.
				int i = 0;
				// The do-while places at least one segment, even when parentDistance is zero or
				// negative.
				do
				{
					GameObject go;
					
					if(solidLink || i % 2 == 0)
					{
						if(solidLink)
						{
							go = GameObject.Instantiate(PrefabsManager.manager.GetPrefab("EZGUI_SPECIESTREE_LINK")) as GameObject;
						}
						else
						{
							go = GameObject.Instantiate(PrefabsManager.manager.GetPrefab("EZGUI_SPECIESTREE_DOTTEDLINK")) as GameObject;
						}
						
						Tools.SetLayerRecursive(go.transform, LayerMask.NameToLayer("guiSpeciesTree"));						
						
						// Segment length in world units, the sprite height times its vertical
						// scale, used as the step to the next segment.
						offset = go.transform.localScale.y * go.GetComponent<PackedSprite>().height;
						// Starts speciesIconeSize out from the button centre along the link, plus
						// the distance already covered. The 0.1 along z keeps segments off the
						// button plane.
						go.transform.position = nodeButton.button.transform.position + Vector3.forward*0.1f + (currDistance + speciesIconeSize) * nodeToParentVec.normalized;
						// The link's angle from horizontal, in degrees: 0 when level and 90 when
						// vertical. The sign of x then picks between two rotations, one for each
						// side.
						float angle = Mathf.Asin(Mathf.Abs(nodeToParentVec.normalized.y)) * 180f / Mathf.PI;
						if(nodeToParentVec.x > 0f)
						{
							go.transform.eulerAngles = new Vector3(0f, 0f, 90f - angle);
						}
						else
						{
							go.transform.eulerAngles = new Vector3(0f, 0f, angle + 270f);
						}
						
						// Parented to the child button, so the links scroll with it.
						go.transform.parent = nodeButton.button.transform;	
						listLinks.Add(go);
					}
					// On skipped odd steps this advances by the previous length, so a segment
					// length of 0.5 leaves 0.5 gaps.
					currDistance += offset;
					i++;
					
				} while(currDistance < parentDistance);
			}
		}		
	}
	
	/// <summary>
	/// Rebuilds the whole scroll list as one item. Saved custom configs form a row at the top,
	/// species buttons follow their phyPos, then links and normalised scroll positions are added.
	/// Returns the vertical span of all buttons.
	/// </summary>
	public float BuildTree(UIScrollList listSpeciesTreeEZGUI)
	{
		// For scrollAreaSize
		Vector3 minPos = Vector3.one * float.MaxValue;
		Vector3 maxPos = Vector3.one * float.MinValue;
		
		listSpeciesTreeEZGUI.ClearList(true);
		listSpeciesTreeButtons.Clear();
		
		GameObject rootGo = new GameObject("listContainer");
		UIListItemContainer container = rootGo.AddComponent<UIListItemContainer>();
		
		// CUSTOM CONFIG ! Special case
		float offsetCustomX = 5f;
	
		List<CharacterCustomization.CustomConfig> listCustom = CharacterCustomization.manager.savedConfigs;
		for(int i = 0; i < listCustom.Count; i ++)
		{
			GameObject go = GameObject.Instantiate(PrefabsManager.manager.GetPrefab("EZGUI_CUSTOM_CONFIG_ITEM")) as GameObject;
			go.name = "custom_"+i;
			
			// Removes the prefab's own container, so the item lives inside the single rootGo
			// container.
			GameObject.DestroyImmediate(go.GetComponent<UIListItemContainer>());
			
			CustomConfigListItem customConfigListItem = go.GetComponent<CustomConfigListItem>();
			customConfigListItem.script = MenuSpeciesTree.manager;
			customConfigListItem.method = "NodeButtonHasBeenClicked";
			customConfigListItem.strConfig = listCustom[i].strConfigWOSeqNumber;		
			// The thumbnail path uses the config's sequence number.
			customConfigListItem.pictureFilePath = Application.persistentDataPath + "/CUSTOM_CONFIG_" + listCustom[i].seqNumber +".png";
			UIButton button = go.GetComponentInChildren<UIButton>();
			button.name = "custom_"+i;
			listSpeciesTreeButtons.Add(new SpeciesTreeNodeButton(button, listCustom[i].strConfigWOSeqNumber));
				
			go.transform.parent = rootGo.transform;
			// Centres the row on x = 0: with 3 configs, (i - 1) * 5 gives -5, 0 and 5.
			go.transform.position = new Vector3((i - (listCustom.Count - 1) / 2f) * offsetCustomX, 0f, 0f);			
			go.transform.localScale = 1.44f*Vector3.one;
			
			maxPos = Vector3.Max(maxPos, go.transform.position);
			minPos = Vector3.Min(minPos, go.transform.position);
		}
		
		Vector3 treeOffset = treePosOffset + (listCustom.Count > 0 ? addTreePosOffsetIfCustoms : Vector3.zero);
		
		// Instantiate buttons at good position
		foreach(SpeciesTreeNode node in listSpeciesTreeNode)
		{
			GameObject go = GameObject.Instantiate(PrefabsManager.manager.GetPrefab("EZGUI_SPECIESTREE_NODE_BUTTON")) as GameObject;
			go.name = node.species.name;
			// Registered before SetSpeciesTreeNodeButtonIcone below, which finds the button
			// through this list.
			listSpeciesTreeButtons.Add(new SpeciesTreeNodeButton(go.GetComponent<UIButton>()));
				
			go.transform.parent = rootGo.transform;
			// z comes from phyPos as well; positions loaded from XML have z 0.
			go.transform.position = new Vector3(node.species.phyPos.x, node.species.phyPos.y, node.species.phyPos.z) + treeOffset;									
			
			maxPos = Vector3.Max(maxPos, go.transform.position);
			minPos = Vector3.Min(minPos, go.transform.position);
			
			//SPECIES ICONE
			SetSpeciesTreeNodeButtonIcone(node.species);
			
			// COST
			SpriteText chromoLabel = Tools.FindChildRecursive(go.transform, "chromosomeLabel").GetComponent<SpriteText>();			
			PackedSprite chromoIcone = Tools.FindChildRecursive(go.transform, "chromosomeIcone").GetComponent<PackedSprite>();
			
			// Free or unlocked species show no cost. DestroyImmediate removes those children at
			// once, so nothing later in this build finds them.
			if(IsNodeUnlocked(node.species.id) || node.species.cost == 0)
			{
				GameObject.DestroyImmediate(chromoLabel.gameObject);
				GameObject.DestroyImmediate(chromoIcone.gameObject);
			}
			else
			{
				chromoLabel.Text = node.species.cost.ToString();
			}
			
			SpeciesTreeNodeButtonProxy nodeButtonProxy = go.GetComponent<SpeciesTreeNodeButtonProxy>();
			// Clicks are forwarded by name to MenuSpeciesTree.
			nodeButtonProxy.method = "NodeButtonHasBeenClicked";
			nodeButtonProxy.script = MenuSpeciesTree.manager;
		}
		
		// Runs after every button is placed, because segment positions are taken from the button
		// transforms.
		InstantiateTreeLinks();
			
		// Set scroll pos to display posY buttons in ratio of the list size
		foreach(SpeciesTreeNodeButton nodeButton in listSpeciesTreeButtons)
		{			
			// Maps y into 0..1 over the laid-out span: with a minimum y of -2 and a maximum of 8,
			// a button at y 3 gets 0.5.
			nodeButton.scrollPos = Mathf.Clamp01((nodeButton.button.transform.position.y - minPos.y) / (maxPos.y - minPos.y));
			container.AddChild(nodeButton.button.gameObject);
		}
		
		listSpeciesTreeEZGUI.AddItem(rootGo);
		Tools.SetLayerRecursive(listSpeciesTreeEZGUI.transform, LayerMask.NameToLayer("guiSpeciesTree"));
		
		// Height of the laid-out content, from the lowest button position to the highest.
		return (maxPos - minPos).y;
	}
	#endregion //GUI
	
	private void Awake()
	{		
		if(!manager)
		{
			manager = this;
			// Survives scene loads, so unlock queries stay available across menus.
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			Destroy(gameObject);
		}			
	}
	
    private IEnumerator Start()
    {	
		while(!ManageAssetBundles.manager.isReady)
		{ 
			yield return null;
		}
		
		// Reset if coming from restart app
		if(FlagsManager.manager.IsFlagUp("APP_HAS_JUST_BEEN_OPEN"))
		{
			if(AppSettings.manager.resetData || debugResetUnlockedNodes)
			{
				PlayerPrefs.SetString("SPECIESTREE_UNLOCKEDNODES","0");
			}
		}
				
		// The bundle is fetched from the base URL plus the name with a ".txt" suffix.
		WWW www = new WWW(CharacterGenerator.AssetbundleBaseURL + speciesTreeAssetBundleName + ".txt");
		yield return www;
		// until the setup comes, it is asked for again as ManageAssetBundles asks for its probe
		while (www.assetBundle == null)
		{
			// Retries after ManageAssetBundles' delay until a bundle loads, with no limit on
			// attempts.
			yield return new WaitForSeconds(ManageAssetBundles.manager.retryDelay);
			www = new WWW(CharacterGenerator.AssetbundleBaseURL + speciesTreeAssetBundleName + ".txt");
			yield return www;
		}
		
		GameObject speciesTreeSetupGO = GameObject.Instantiate(www.assetBundle.mainAsset) as GameObject;
		// Unload(false) frees the bundle but keeps the setup object already made from it.
		www.assetBundle.Unload(false);
		www.Dispose();
		speciesTreeSetupGO.name = "SpeciesTreeSetup";
		DontDestroyOnLoad(speciesTreeSetupGO);
		// Parented here, so it stays with this persistent manager.
		speciesTreeSetupGO.transform.parent = transform;
		
		treeSetup = speciesTreeSetupGO.GetComponent<SpeciesTreeSetup>();
									
		// Needs treeSetup, so it runs only once the bundle has loaded.
		InitSpeciesTreeFromSetup();
				
		while(!AccessoriesManager.manager.isReady)
		{ 
			yield return null;
		}
		
		// Set last, so when isReady is true, treeSetup, the node list and the accessories are all
		// available.
		isReady = true;		
	}
}
