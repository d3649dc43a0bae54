/*
 * The screen that shows the medal just given (prefab MEDALS_SCREEN, instantiated by
 * MedalsManager.DisplayMedalsScreen). It lowers the medal flag once shown; its OK button destroys it.
 */
using UnityEngine;

public class MedalsScreen : MonoBehaviour
{
	public static MedalsScreen manager;

	public MeshRenderer medalGUIRenderer;
	public MeshRenderer medal3DRenderer;
	public SpriteText sprTxtMedals;

	Material medalGUIMaterial;
	Material medal3DMaterial;

	void Awake()
	{
		manager = this;
	}

	void Start()
	{
		int indexMedal = MedalsManager.manager.nMedals - 1;

		medalGUIMaterial = MedalsManager.manager.GetNewMaterialGUI(indexMedal);
		medalGUIRenderer.material = medalGUIMaterial;

		medal3DMaterial = MedalsManager.manager.GetNewMaterial3D(indexMedal);
		medal3DRenderer.material = medal3DMaterial;

		sprTxtMedals.Text = MedalsManager.manager.nMedals + " / " + MedalsManager.manager.nMaxMedals;

		MedalsManager.manager.MedalsScreenHasBeenDisplayed();
	}

	void OkButtonHasBeenHit()
	{
		Destroy(gameObject);
	}

	void OnDestroy()
	{
		Destroy(medalGUIMaterial);
		Destroy(medal3DMaterial);
	}
}
