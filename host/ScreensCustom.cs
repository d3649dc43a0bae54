// The customisation screen (MENU_CHARACTER_CUSTOMIZATION), the photo of a custom chicken (TAKE_CHICKEN_PHOTO) and
// the medals screen (MEDALS_SCREEN).
using System.Collections.Generic;
using UnityEngine;

public static class CustomScreens
{
	// MENU_CHARACTER_CUSTOMIZATION: MenuCharacterCustomization on the root (the accessories MarketList sends its
	// choices to the root); per body part its label and icon, the arrows (BodyPartCycleInterface) and the snapping
	// list of the unlocked species (BodyPartCycleInterface2); the saved chickens' list; the buttons.
	public static GameObject Customization()
	{
		GameObject root = Build.Prefab("MENU_CHARACTER_CUSTOMIZATION");
		MenuCharacterCustomization custom = root.AddComponent<MenuCharacterCustomization>();

		for (int i = 0; i < Scenes.chickenBodyParts.Length; i++)
		{
			string part = Scenes.chickenBodyParts[i];
			GameObject partGO = Build.Obj("part_" + part, root, new Vector3(-6f, 4f - i, 0f));
			SpriteText label = Build.Text(partGO, "label_" + part);
			Transform icone = Build.Obj("icone_" + part, partGO, new Vector3(1f, 0f, 0f)).transform;

			BodyPartCycleInterface arrows = partGO.AddComponent<BodyPartCycleInterface>();
			arrows.bodyPartName = part;
			arrows.sprTxtLabel = label;
			arrows.iconePosition = icone;
			arrows.coefSizeIcone = 1f;
			Build.Button(partGO, "left_" + part, arrows, "LeftArrowHasBeenHit");
			Build.Button(partGO, "right_" + part, arrows, "RightArrowHasBeenHit");

			BodyPartCycleInterface2 snapping = partGO.AddComponent<BodyPartCycleInterface2>();
			snapping.bodyPartName = part;
			snapping.sprTxtLabel = label;
			snapping.iconePosition = icone;
			snapping.coefSizeIcone = 1f;
			UIScrollList mutants = Build.Obj("list_" + part, partGO, new Vector3(3f, 0f, 0f)).AddComponent<UIScrollList>();
			mutants.orientation = UIScrollList.ORIENTATION.HORIZONTAL;
			mutants.snap = true;
			snapping.listMutants = mutants;
		}

		custom.accessoriesMarketList = MarketScreens.List(root, "accessoriesList", new Vector3(4f, 3f, 0f));
		AccessoryLists(root);

		UIScrollList configs = Build.Obj("customConfigsList", root, new Vector3(-3f, -5f, 0f)).AddComponent<UIScrollList>();
		configs.orientation = UIScrollList.ORIENTATION.HORIZONTAL;
		configs.itemSpacing = 2f;
		custom.listCustomConfigs = configs;

		custom.saveButtonGO = Build.Button(root, "saveButton", custom, "SaveButtonHasBeenHit").gameObject;
		custom.eraseButtonGO = Build.Button(root, "eraseButton", custom, "EraseButtonHasBeenHit").gameObject;
		Build.Button(root, "randomButton", custom, "RandomButtonHasBeenHit");
		Build.Button(root, "resetButton", custom, "ResetButtonHasBeenHit");
		Build.Button(root, "facebookButton", custom, "FacebookButtonHasBeenHit");
		Build.Button(root, "backButton", custom, "BackButtonHasBeenHit");
		Build.Button(root, "homeButton", custom, "HomeButtonHasBeenHit");
		return root;
	}

	// Per accessory category (those of the accessory bundles the boot serves), a list of AccessoryListItem whose item
	// "none" takes that category's accessory off (remove_<category>). The accessories themselves are bought and put
	// on in the screen's MarketList, which knows what has been bought.
	static void AccessoryLists(GameObject root)
	{
		List<string> categories = new List<string>();
		foreach (string fileName in AccessoriesManager.manager.listOfAccessoryFileName)
			if (!categories.Contains(fileName.Split('_')[0]))
				categories.Add(fileName.Split('_')[0]);

		for (int i = 0; i < categories.Count; i++)
		{
			GameObject categoryGO = Build.Obj("accessories_" + categories[i], root, new Vector3(8f, 3f - 2f * i, 0f));
			AccessoryCategoryInterface category = categoryGO.AddComponent<AccessoryCategoryInterface>();
			UIScrollList list = Build.Obj("list", categoryGO).AddComponent<UIScrollList>();
			list.scriptWithMethodToInvoke = category;
			list.methodToInvoke = "ListItemHasBeenHit";
			category.listAccessories = list;

			GameObject itemGO = Build.Obj("remove_" + categories[i], list.gameObject);
			itemGO.AddComponent<UIListItemContainer>();
			AccessoryListItem item = itemGO.AddComponent<AccessoryListItem>();
			item.accessoryCategory = categories[i];
			item.accessoryName = "none";
			item.quadSprite = Build.Sprite(itemGO, "quad");
			Build.Control<UIButton>(itemGO, item, "ButtonHasBeenHit");
		}
	}

	// TAKE_CHICKEN_PHOTO: its camera renders the chicken into a render texture, which is blended into the base picture
	// through the mask (all of one size) and written as the PNG.
	public static GameObject Photo()
	{
		GameObject root = Build.Prefab("TAKE_CHICKEN_PHOTO");
		TakeChickenPhoto photo = root.AddComponent<TakeChickenPhoto>();
		photo.cameraPhoto = root.AddComponent<Camera>();
		photo.renderTexture = new RenderTexture(64, 64, 24);
		photo.renderTextureFacebook = new RenderTexture(64, 96, 24);
		photo.baseTexture = Build.Picture(64, 64);
		photo.maskTexture = Build.Picture(64, 64);
		photo.cameraLocalPos = new Vector3(0f, 1f, 3f);
		photo.cameraLocalEuler = new Vector3(0f, 180f, 0f);
		photo.cameraLocalPosEnPied = new Vector3(0f, 1f, 5f);
		photo.cameraLocalEulerEnPied = new Vector3(0f, 180f, 0f);
		photo.backgroundGO = Build.Obj("background", root);
		photo.logo = Build.Obj("logo", root);
		photo.android = Build.Obj("android", root);
		photo.appstore = Build.Obj("appstore", root);
		return root;
	}

	// MEDALS_SCREEN: the new medal (GUI and 3D renderers get MedalsManager's materials), the count, and OK.
	public static GameObject Medals()
	{
		GameObject root = Build.Prefab("MEDALS_SCREEN");
		MedalsScreen screen = root.AddComponent<MedalsScreen>();
		screen.medalGUIRenderer = Build.Art(Build.Obj("medalGUI", root));
		screen.medal3DRenderer = Build.Art(Build.Obj("medal3D", root));
		screen.sprTxtMedals = Build.Text(root, "medalsText");
		Build.Button(root, "okButton", screen, "OkButtonHasBeenHit");
		return root;
	}
}
