// The customisation screen (MENU_CHARACTER_CUSTOMIZATION), the photo of a custom chicken (TAKE_CHICKEN_PHOTO) and
// the medals screen (MEDALS_SCREEN).
using System.Collections.Generic;
using UnityEngine;

public static class CustomScreens
{
	// CharacterCustomization.bodyParts of the boot scene.
	public static readonly string[] bodyParts = { "ailes", "bec", "corps", "cou", "crete", "pattes", "queue", "yeux" };

	// MENU_CHARACTER_CUSTOMIZATION: MenuCharacterCustomization on the root (the accessories MarketList sends its
	// choices to the root); per body part its label and icon, the arrows (BodyPartCycleInterface) and the snapping
	// list of the unlocked species (BodyPartCycleInterface2); the saved chickens' list; the buttons.
	public static GameObject Customization()
	{
		GameObject root = Build.Prefab("MENU_CHARACTER_CUSTOMIZATION");
		MenuCharacterCustomization custom = root.AddComponent<MenuCharacterCustomization>();

		for (int i = 0; i < bodyParts.Length; i++)
		{
			string part = bodyParts[i];
			GameObject partGO = Build.Obj("part_" + part, root, new Vector3(-6f, 4f - i, 0f));
			SpriteText label = Build.Text(partGO, "label_" + part);
			Transform icone = Build.Obj("icone_" + part, partGO, new Vector3(1f, 0f, 0f)).transform;

			BodyPartCycleInterface arrows = partGO.AddComponent<BodyPartCycleInterface>();
			arrows.bodyPartName = part;
			arrows.sprTxtLabel = label;
			arrows.iconePosition = icone;
			arrows.coefSizeIcone = 1f;
			Build.Button(partGO, "left_" + part, arrows, "LeftArrowHasBeenHit", "<");
			Build.Button(partGO, "right_" + part, arrows, "RightArrowHasBeenHit", ">");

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

		custom.accessoriesMarketList = ScreenParts.MarketList(root, "accessoriesList", new Vector3(4f, 3f, 0f));
		AccessoryLists(root);

		UIScrollList configs = Build.Obj("customConfigsList", root, new Vector3(-3f, -5f, 0f)).AddComponent<UIScrollList>();
		configs.orientation = UIScrollList.ORIENTATION.HORIZONTAL;
		configs.itemSpacing = 2f;
		custom.listCustomConfigs = configs;

		custom.saveButtonGO = Build.Button(root, "saveButton", custom, "SaveButtonHasBeenHit", "Save").gameObject;
		custom.eraseButtonGO = Build.Button(root, "eraseButton", custom, "EraseButtonHasBeenHit", "Erase").gameObject;
		Build.Button(root, "randomButton", custom, "RandomButtonHasBeenHit", "Random");
		Build.Button(root, "resetButton", custom, "ResetButtonHasBeenHit", "Reset");
		Build.Button(root, "facebookButton", custom, "FacebookButtonHasBeenHit", "Facebook");
		Build.Button(root, "backButton", custom, "BackButtonHasBeenHit", "Back");
		Build.Button(root, "homeButton", custom, "HomeButtonHasBeenHit", "Home");
		return root;
	}

	// Per accessory category (those of the accessory bundles the boot serves), a list of AccessoryListItem whose item
	// "none" takes that category's accessory off (remove_<category>). The accessories themselves are bought and put
	// on in the screen's MarketList, which knows what has been bought.
	static void AccessoryLists(GameObject root)
	{
		AccessoriesManager accessories = Object.FindObjectOfType(typeof(AccessoriesManager)) as AccessoriesManager;
		List<string> categories = new List<string>();
		if (accessories != null)
			foreach (string fileName in accessories.listOfAccessoryFileName)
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
			item.quadSprite = ScreenParts.Sprite(itemGO, "quad");
			itemGO.AddComponent<BoxCollider>();
			UIButton button = itemGO.AddComponent<UIButton>();
			button.scriptWithMethodToInvoke = item;
			button.methodToInvoke = "ButtonHasBeenHit";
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
		photo.backgroundGO = ScreenParts.Quad(root, "background").gameObject;
		photo.logo = ScreenParts.Quad(root, "logo").gameObject;
		photo.android = ScreenParts.Quad(root, "android").gameObject;
		photo.appstore = ScreenParts.Quad(root, "appstore").gameObject;
		return root;
	}

	// MEDALS_SCREEN: the new medal (GUI and 3D renderers get MedalsManager's materials), the count, and OK.
	public static GameObject Medals()
	{
		GameObject root = Build.Prefab("MEDALS_SCREEN");
		root.transform.position = new Vector3(0f, 0f, -6f);
		MedalsScreen screen = root.AddComponent<MedalsScreen>();
		screen.medalGUIRenderer = ScreenParts.Quad(root, "medalGUI");
		screen.medal3DRenderer = ScreenParts.Quad(root, "medal3D");
		screen.sprTxtMedals = Build.Text(root, "medalsText");
		Build.Button(root, "okButton", screen, "OkButtonHasBeenHit", "OK");
		return root;
	}
}
