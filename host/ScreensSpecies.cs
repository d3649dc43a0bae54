// The species tree screen (MENU_SPECIES_TREE) and what it instantiates: the node buttons, the links, the description
// block, the saved custom chickens, the "new" label, and the egg-crack cinematic of a species unlock (the chick
// floating in the egg). The camera "CameraSpeciesTree" that the tree and its node buttons look up is an object of
// the Menu scene.
using UnityEngine;

public static class SpeciesScreens
{
	// MENU_SPECIES_TREE: MenuSpeciesTree on the root, the scroll list that SpeciesTree.BuildTree fills, the screen's
	// buttons (listButtons; the Customize button apart, shown once a species is unlocked), the selection effect and
	// the credit, DNA and best-score texts.
	public static GameObject SpeciesTree()
	{
		GameObject root = Build.Prefab("MENU_SPECIES_TREE");
		MenuSpeciesTree tree = root.AddComponent<MenuSpeciesTree>();
		tree.cameraSpeciesTreeInitNormViewPortRectWidth = 1f;

		GameObject listGO = Build.Obj("speciesTreeList", root);
		tree.listSpeciesTree = listGO.AddComponent<UIScrollList>();

		tree.listButtons.Add(Build.Button(root, "homeButton", tree, "HomeButtonHasBeenHit").gameObject);
		tree.listButtons.Add(Build.Button(root, "marketButton", tree, "MarketButtonHasBeenHit").gameObject);
		tree.listButtons.Add(Build.Button(root, "missionsButton", tree, "MissionsButtonHasBeenHit").gameObject);
		tree.listButtons.Add(Build.Button(root, "playButton", tree, "PlayButtonHasBeenHit").gameObject);
		tree.buttonCustom = Build.Button(root, "customButton", tree, "CustomButtonHasBeenHit");

		tree.selectedConfigFxGO = Build.ArtObj("selectedFx", root);

		tree.sprTxtCredits = Build.Text(root, "credits");
		tree.sprTxtADN = Build.Text(root, "dna");
		tree.sprTxtBestScore = Build.Text(root, "bestScore");
		return root;
	}

	// EZGUI_SPECIESTREE_NODE_BUTTON: the node's button, whose click goes through SpeciesTreeNodeButtonProxy; "icone"
	// holds the species' icon, "chromosomeLabel" / "chromosomeIcone" its DNA price while it is locked.
	public static GameObject NodeButton()
	{
		GameObject root = Build.Prefab("EZGUI_SPECIESTREE_NODE_BUTTON");
		Build.Control<UIButton>(root, root.AddComponent<SpeciesTreeNodeButtonProxy>(), "ButtonHasBeenClicked");
		Build.Obj("icone", root);
		Build.Text(root, "chromosomeLabel");
		Build.Sprite(root, "chromosomeIcone");
		return root;
	}

	// A piece of the line from a node to its parent; SpeciesTree lays them out every localScale.y * height.
	public static GameObject Link(string code)
	{
		GameObject root = Build.Prefab(code);
		root.AddComponent<PackedSprite>().height = 0.5f;
		return root;
	}

	// EZGUI_SPECIES_DESCR_BLOCK: the name, description and picture of the chosen species (or custom chicken), and its
	// action button (choose / unlock).
	public static GameObject DescriptionBlock()
	{
		GameObject root = Build.Prefab("EZGUI_SPECIES_DESCR_BLOCK");
		DescriptionActionBlock block = root.AddComponent<DescriptionActionBlock>();
		block.sprTxtName = Build.Text(root, "name");
		block.sprTxtDescr = Build.Text(root, "descr");
		block.pixPosition = Build.Obj("pix", root).transform;
		block.actionButtonGO = Build.Button(root, "actionButton", block, "ActionButtonHasBeenHit").gameObject;
		block.sprTxtActionButton = Build.Text(block.actionButtonGO, "label");
		return root;
	}

	// EZGUI_CUSTOM_CONFIG_ITEM: a saved custom chicken, its photo on "picture"; the item is its own button (SpeciesTree
	// renames it custom_<i>, the customisation screen custom_<seq>).
	public static GameObject CustomConfigItem()
	{
		GameObject root = Build.Prefab("EZGUI_CUSTOM_CONFIG_ITEM");
		root.AddComponent<UIListItemContainer>();
		CustomConfigListItem item = root.AddComponent<CustomConfigListItem>();
		item.picture = Build.Art(Build.Obj("picture", root));
		Build.Control<UIButton>(root, item, "ButtonHasBeenClicked");
		return root;
	}

	// The "new" mark that MenuSpeciesTree puts on the Customize button.
	public static GameObject NewLabel()
	{
		return Build.Prefab("EZGUI_NEW_LABEL");
	}

	// CINEMATICS_EGG_CRACK: its own orthographic camera looking at the egg; the egg's crack pieces ("crack…", each a
	// mesh whose screen circle EggManager taps) cover the middle of the screen, so taps there break them.
	public static GameObject EggCrack()
	{
		GameObject root = Build.Prefab("CINEMATICS_EGG_CRACK");
		EggCrackCinematics cinematics = root.AddComponent<EggCrackCinematics>();
		cinematics.startOrthoSize = 5f;
		cinematics.endOrthoSize = 3f;
		cinematics.timeZoom = 1f;
		cinematics.minTimeAnimBack = 1f;

		GameObject cameraGO = Build.Obj("cameraCinematics", root, new Vector3(0f, 0f, -10f));
		Camera camera = cameraGO.AddComponent<Camera>();
		camera.orthographic = true;
		cinematics.cameraCinematics = camera;

		GameObject egg = Build.Obj("egg", root);
		EggManager eggManager = egg.AddComponent<EggManager>();
		eggManager.materialNotCracked = Build.Material("eggNotCracked");
		eggManager.materialCracked = Build.Material("eggCracked");
		eggManager.cracksBaseName = "crack";
		eggManager.taptapGO = Build.Obj("taptap", egg);
		eggManager.taptapGO.SetActive(false);
		cinematics.eggManager = eggManager;
		// the chick inside, floating gently
		Foetus foetus = Build.ArtObj("foetus", egg).AddComponent<Foetus>();
		foetus.amplitude = new Vector3(0.05f, 0.1f, 0f);
		foetus.speed = new Vector3(1.5f, 2f, 0f);
		foetus.phase = new Vector3(0f, 1f, 0f);

		Mesh piece = new Mesh();
		piece.vertices = new Vector3[] { new Vector3(-1f, -1f, 0f), new Vector3(1f, -1f, 0f), new Vector3(1f, 1f, 0f), new Vector3(-1f, 1f, 0f) };
		for (int i = 0; i < 2; i++)
		{
			GameObject crack = Build.Obj("crack" + (i + 1), egg, new Vector3(i == 0 ? -0.2f : 0.2f, 0f, 0f));
			crack.AddComponent<MeshFilter>().sharedMesh = piece;
			MeshRenderer r = crack.AddComponent<MeshRenderer>();
			r.sharedMaterial = eggManager.materialNotCracked;
			r.enabled = false;
		}
		return root;
	}
}
