/*
 * The description block of the species tree (prefab EZGUI_SPECIES_DESCR_BLOCK). MenuSpeciesTree
 * fills its fields right after instantiating it; Start then shows the species (name, description,
 * picture) or the custom chicken (the species it mixes), and the action button for buttonAction:
 * choose, unlock (with its DNA cost) or none (no button). The button sends method to script with
 * { species or customConfig, buttonAction }, once: the button is hidden after it is pressed.
 */
using UnityEngine;
using System.Collections.Generic;

public class DescriptionActionBlock : MonoBehaviour
{
	[HideInInspector]
	public MenuSpeciesTree.ButtonAction buttonAction;
	[HideInInspector]
	public SpeciesTreeSetup.Species species;
	[HideInInspector]
	public string customConfig;
	[HideInInspector]
	public MonoBehaviour script;
	[HideInInspector]
	public string method;

	public SpriteText sprTxtName;
	public SpriteText sprTxtDescr;
	public Transform pixPosition;
	public GameObject actionButtonGO;
	public SpriteText sprTxtActionButton;

	void Start()
	{
		if (species != null)
		{
			sprTxtName.Text = species.friendlyName;
			sprTxtDescr.Text = species.descr;

			GameObject pix = Instantiate(species.pixPrefab) as GameObject;
			pix.transform.parent = pixPosition;
			pix.transform.localPosition = Vector3.zero;
			Tools.SetLayerRecursive(pix.transform, pixPosition.gameObject.layer);
		}
		else
		{
			sprTxtName.Text = LANG.manager.TEXT("CUSTOM_CHICKEN");

			List<string> friendlyNames = new List<string>();
			foreach (string speciesName in new CharacterCustomization.CustomConfig("-1|" + customConfig).GetSpecies())
			{
				friendlyNames.Add(SpeciesTree.manager.GetSpecies(speciesName).friendlyName);
			}
			sprTxtDescr.Text = string.Join(", ", friendlyNames.ToArray());
		}

		SetActionButton();
	}

	private void SetActionButton()
	{
		switch (buttonAction)
		{
			case MenuSpeciesTree.ButtonAction.choose:
				sprTxtActionButton.Text = LANG.manager.TEXT("CHOOSE");
				break;
			case MenuSpeciesTree.ButtonAction.unlock:
				sprTxtActionButton.Text = LANG.manager.TEXT("UNLOCK") + " " + species.cost;
				break;
		}

		actionButtonGO.SetActive(buttonAction != MenuSpeciesTree.ButtonAction.none);
	}

	void ActionButtonHasBeenHit()
	{
		object[] parms = new object[] { (species != null) ? (object)species : customConfig, buttonAction };

		buttonAction = MenuSpeciesTree.ButtonAction.none;
		SetActionButton();

		script.SendMessage(method, parms);
	}
}
