/*
 * Keeps the earned medal count in PlayerPrefs and lets GiveMedal raise it up to nMaxMedals. Each
 * award is logged and raises a flag asking for the medals screen, which
 * MedalsScreenHasBeenDisplayed lowers again. It also builds per-medal material copies whose
 * texture offset selects one tile of a medal sheet. A single instance persists across scene loads.
 */
using UnityEngine;

public class MedalsManager : MonoBehaviour
{
	public static MedalsManager manager;

	public int nMaxMedals;

	public Material medal3DMaterial = null;
	public Material medalGUIMaterial = null;
	public Vector2 medalMapTileSize;

	public Rect medalSpriteUV;

	public bool enableOnGui = false;

	#region Properties
	public int nMedals {
		set { PlayerPrefs.SetInt("MEDALS_MANAGER_NMEDALS", value); }
		get {
			// Stores 0 on first read so the key exists from then on.
			if (!PlayerPrefs.HasKey("MEDALS_MANAGER_NMEDALS")) nMedals = 0;
			return PlayerPrefs.GetInt("MEDALS_MANAGER_NMEDALS");
		}
	}

	/// <summary>
	/// With nMaxMedals at zero or below, no medal can ever be given.
	/// </summary>
	public bool canGiveMedal { get { return (nMedals < nMaxMedals); } }

	public bool shouldDisplayMedalsScreen { get { return FlagsManager.manager.IsFlagUp ("MEDAL_HAS_BEEN_GIVEN");}}
	#endregion

	#region Public API
	public void MedalsScreenHasBeenDisplayed()
	{
		FlagsManager.manager.SetFlag ("MEDAL_HAS_BEEN_GIVEN", false);
	}


	internal Material GetNewMaterial(int indexMedal, Material refMat)
	{
		Material res = new Material (refMat);

		// Column is the index modulo the tiles across and row is the index divided by them.
		// Example: with 4×4 tiles, index 5 gives column 1 (x 0.25) and row 1 (y 1 − 0.25 − 0.25 =
		// 0.5). Each call returns a new Material.
		res.SetTextureOffset ("_MainTex", new Vector2 (indexMedal%(int)medalMapTileSize.x * (1f/medalMapTileSize.x),1f - 1f/medalMapTileSize.y - Mathf.FloorToInt(indexMedal/medalMapTileSize.x) * (1f/medalMapTileSize.y)));

		return res;
	}
	public Material GetNewMaterial3D(int indexMedal)
	{
		return GetNewMaterial(indexMedal, medal3DMaterial);
	}

	public Material GetNewMaterialGUI(int indexMedal)
	{
		return GetNewMaterial(indexMedal, medalGUIMaterial);
	}

	public void GiveMedal()
	{
		if (canGiveMedal)
		{
			// Increments before logging, so the log receives the new count.
			nMedals ++;
			FlurryCustomManager.manager.LogMedalGained (nMedals);
			FlagsManager.manager.SetFlag ("MEDAL_HAS_BEEN_GIVEN", true);
		}
	}
	
	public void DisplayMedalsScreen()
	{
		Instantiate (PrefabsManager.manager.GetPrefab("MEDALS_SCREEN"));
	}
	#endregion

	#region MonoBehavior
	// Initialization
	void Awake () 
	{
		// A duplicate destroys its whole GameObject, not just this component.
		if(!manager)
		{
			manager = this;
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			Destroy(gameObject);
		}
	}

	void OnGUI()
	{
		if (!enableOnGui)
			return;

		// When enabled, a bottom-right button gives a medal and opens the screen.
		if (GUI.Button (new Rect (Screen.width - 100, Screen.height - 50, 100, 50), "MEDAL"))
		{
			GiveMedal();
			DisplayMedalsScreen();
		}
	}
	#endregion
}
