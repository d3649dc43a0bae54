/*
 * The customisable chicken shown in the menus and run in the game. One instance outlives the scene
 * loads, and so does its character. At start it builds the character from CharacterCustomization's
 * current config; SetConfig rebuilds it from another config (part|species|part|species...) through
 * CharacterGenerator, each species' part being the variant <characterBaseName>_<part>-<species>.
 * While a rebuild runs, character is null: onChickenNewCharacterIsRequired is raised when it starts
 * and onChickenHasBeenCreated once the new character is in place, playing the menu animation, with
 * its gameplaySetup. In the menus the player may turn the chicken with a finger; the bool of
 * SetConfig, PositionInCustomizationMenu and DestroyAndAddRotateWithFinger says whether that is on.
 */
using UnityEngine;
using System.Collections;

public class ChickenGFX : MonoBehaviour
{
	public static ChickenGFX manager;

	public delegate void ChickenGFXEvent();
	public event ChickenGFXEvent onChickenNewCharacterIsRequired;
	public event ChickenGFXEvent onChickenHasBeenCreated;

	public string characterBaseName = "pouletall";
	public string menuAnimName;
	public float rotateWithFingerSpeed = 0.5f;

	// Places under this object, in the home menu (and species tree) and in the customization menu.
	public Vector3 homeMenuLocalPosition;
	public Vector3 homeMenuLocalEulerAngles;
	public Vector3 homeMenuLocalScale = Vector3.one;
	public Vector3 customizationMenuLocalPosition;
	public Vector3 customizationMenuLocalEulerAngles;
	public Vector3 customizationMenuLocalScale = Vector3.one;

	public GameObject geneseParticlesPrefab;
	public float geneseParticlesDistanceToCharacter = 1f;
	public float geneseParticlesDuration = 3f;

	[HideInInspector]
	public GameObject character;
	[HideInInspector]
	public ChickenGameplaySetup gameplaySetup;

	private int buildNumber;
	private bool rotateWithFinger;
	private Vector3 lastFingerPosition;

	private Vector3 placeLocalPosition;
	private Vector3 placeLocalEulerAngles;
	private Vector3 placeLocalScale = Vector3.one;

	void Awake()
	{
		if (!manager)
		{
			manager = this;
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			Destroy(gameObject);
		}
	}

	IEnumerator Start()
	{
		while (!SpeciesTree.manager.isReady || !CharacterCustomization.manager.isReady || !CharacterGenerator.ReadyToUse)
		{
			yield return null;
		}

		SetConfig(CharacterCustomization.manager.currentConfig.strConfigWOSeqNumber, true);
	}

	void Update()
	{
		if (!rotateWithFinger || !character)
			return;

		if (Input.GetMouseButtonDown(0))
		{
			lastFingerPosition = Input.mousePosition;
		}
		else if (Input.GetMouseButton(0))
		{
			character.transform.localEulerAngles += new Vector3(0f, (lastFingerPosition.x - Input.mousePosition.x) * rotateWithFingerSpeed, 0f);
			lastFingerPosition = Input.mousePosition;
		}
	}

	public void SetConfig(string configWOSeqNumber, bool rotateWithFinger)
	{
		StartCoroutine(BuildCharacter(configWOSeqNumber, rotateWithFinger));
	}

	private IEnumerator BuildCharacter(string configWOSeqNumber, bool rotateWithFinger)
	{
		int currentBuildNumber = ++buildNumber;

		if (character)
			Destroy(character);
		character = null;

		if (onChickenNewCharacterIsRequired != null)
			onChickenNewCharacterIsRequired();

		// At least one frame without character, even when the bundles are already loaded: the
		// callers hide their buttons right after SetConfig and wait for onChickenHasBeenCreated.
		yield return null;

		CharacterGenerator generator = CharacterGenerator.CreateWithConfig(GetGeneratorConfig(configWOSeqNumber));
		while (!generator.ConfigReady)
		{
			yield return null;
		}

		// A later SetConfig has taken over.
		if (currentBuildNumber != buildNumber)
			yield break;

		character = generator.Generate();
		Tools.SetLayerRecursive(character.transform, LayerMask.NameToLayer("ChickenGFX"));
		DontDestroyOnLoad(character);
		PlaceCharacter();
		SetAnim(0f);

		gameplaySetup = SpeciesTree.manager.GetChickenGameplaySetup(new CharacterCustomization.CustomConfig("-1|" + configWOSeqNumber));
		DestroyAndAddRotateWithFinger(rotateWithFinger);

		if (onChickenHasBeenCreated != null)
			onChickenHasBeenCreated();
	}

	/// <summary>
	/// corps|abyss|ailes|base gives pouletall|corps|pouletall_corps-abyss|ailes|pouletall_ailes-base.
	/// </summary>
	private string GetGeneratorConfig(string configWOSeqNumber)
	{
		string[] tabStrings = configWOSeqNumber.Split('|');
		string config = characterBaseName;
		for (int i = 0; i + 1 < tabStrings.Length; i += 2)
		{
			config += "|" + tabStrings[i] + "|" + characterBaseName + "_" + tabStrings[i] + "-" + tabStrings[i + 1];
		}

		return config;
	}

	/// <summary>
	/// Plays the menu animation in a loop, cross-fading over fadeLength seconds (at once with 0).
	/// </summary>
	public void SetAnim(float fadeLength)
	{
		if (!character)
			return;

		Animation characterAnimation = character.GetComponentInChildren<Animation>();
		characterAnimation[menuAnimName].wrapMode = WrapMode.Loop;
		characterAnimation.CrossFade(menuAnimName, fadeLength);
	}

	public void PositionInHomeMenu()
	{
		SetPlace(homeMenuLocalPosition, homeMenuLocalEulerAngles, homeMenuLocalScale);
		DestroyAndAddRotateWithFinger(true);
	}

	public void PositionInCustomizationMenu(bool rotateWithFinger)
	{
		SetPlace(customizationMenuLocalPosition, customizationMenuLocalEulerAngles, customizationMenuLocalScale);
		DestroyAndAddRotateWithFinger(rotateWithFinger);
	}

	private void SetPlace(Vector3 localPosition, Vector3 localEulerAngles, Vector3 localScale)
	{
		placeLocalPosition = localPosition;
		placeLocalEulerAngles = localEulerAngles;
		placeLocalScale = localScale;

		if (character)
			PlaceCharacter();
	}

	private void PlaceCharacter()
	{
		character.transform.parent = transform;
		character.transform.localPosition = placeLocalPosition;
		character.transform.localEulerAngles = placeLocalEulerAngles;
		character.transform.localScale = placeLocalScale;
	}

	/// <summary>
	/// Drops the finger rotation, and takes a new one up when add is true. Sent with false before the
	/// character leaves for a run, where it must keep the rotation the run gives it.
	/// </summary>
	void DestroyAndAddRotateWithFinger(bool add)
	{
		rotateWithFinger = add;
		lastFingerPosition = Input.mousePosition;
	}

	/// <summary>
	/// The genesis particles, between the character and the camera that shows it, on the character's
	/// layer, for geneseParticlesDuration seconds.
	/// </summary>
	public void InstantiateGeneseParticles(Camera cameraToFace)
	{
		GameObject particles = Instantiate(geneseParticlesPrefab) as GameObject;
		// No camera (Camera.main while the egg-crack cinematic has turned the others off): on the character.
		Vector3 towardCamera = cameraToFace ? (cameraToFace.transform.position - character.transform.position).normalized : Vector3.zero;
		particles.transform.position = character.transform.position + towardCamera * geneseParticlesDistanceToCharacter;
		Tools.SetLayerRecursive(particles.transform, character.layer);

		Destroy(particles, geneseParticlesDuration);
	}
}
