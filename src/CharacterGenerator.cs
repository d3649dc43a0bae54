/*
 * Builds chickens from one body-part variant per part. A config reads
 * "base|part|element|part|element|..." (pouletall|ailes|pouletall_ailes-abyss|bec|...). Everything
 * comes from asset bundles under AssetbundleBaseURL, each downloaded once and kept:
 * - the element database, DatabaseBundleName, whose main asset is a CharacterElementHolder listing
 *   every variant with its bundle; ReadyToUse starts its download and is true once it is loaded;
 * - the base, "<base>.txt": the skeleton with its bones, the Animation with the clips, and a
 *   SkinnedMeshRenderer on its root whose bones are the skeleton's;
 * - each variant's bundle: a GameObject with the part's SkinnedMeshRenderer.
 * A generator starts the downloads of its config, ConfigReady is true once they are all done, and each
 * Generate() assembles a new chicken: the base, with every part put under it and skinned on its bones.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterGenerator
{
	public static string AssetbundleBaseURL = "file://" + Application.dataPath + "/AssetBundles/";
	public static string DatabaseBundleName = "CharacterElementDatabase.txt";

	private static CharacterElementHolder database;
	private static Dictionary<string, WWW> bundles = new Dictionary<string, WWW>();

	private string baseName;
	private List<CharacterElement> elements = new List<CharacterElement>();

	public static bool ReadyToUse
	{
		get
		{
			if (database == null)
			{
				WWW databaseWWW = GetBundle(DatabaseBundleName);

				if (!databaseWWW.isDone)
					return false;

				database = databaseWWW.assetBundle.mainAsset as CharacterElementHolder;
			}

			return true;
		}
	}

	public static CharacterGenerator CreateWithConfig(string config)
	{
		return new CharacterGenerator(config);
	}

	/// <summary>
	/// Takes the base of the database's first element, and for each of that base's parts one of its
	/// variants at random.
	/// </summary>
	public static CharacterGenerator CreateWithRandomConfig()
	{
		string randomBaseName = database.content[0].name.Split('_')[0];

		Dictionary<string, List<CharacterElement>> variantsByPart = new Dictionary<string, List<CharacterElement>>();
		foreach (CharacterElement element in database.content)
		{
			if (!element.name.StartsWith(randomBaseName + "_"))
				continue;

			string part = element.name.Substring(randomBaseName.Length + 1).Split('-')[0];
			if (!variantsByPart.ContainsKey(part))
				variantsByPart.Add(part, new List<CharacterElement>());

			variantsByPart[part].Add(element);
		}

		string config = randomBaseName;
		foreach (KeyValuePair<string, List<CharacterElement>> kvp in variantsByPart)
		{
			config += "|" + kvp.Key + "|" + kvp.Value[Random.Range(0, kvp.Value.Count)].name;
		}

		return CreateWithConfig(config);
	}

	private CharacterGenerator(string config)
	{
		string[] tabStrings = config.Split('|');
		baseName = tabStrings[0];
		GetBundle(baseName + ".txt");

		for (int i = 1; i + 1 < tabStrings.Length; i += 2)
		{
			string elementName = tabStrings[i + 1];
			CharacterElement element = database.content.Find(e => e.name.Equals(elementName));
			elements.Add(element);
			GetBundle(element.bundleName);
		}
	}

	private static WWW GetBundle(string bundleName)
	{
		string url = AssetbundleBaseURL + bundleName;
		// a bundle whose asset has been unloaded is downloaded again
		if (!bundles.ContainsKey(url) || (bundles[url].isDone && bundles[url].assetBundle != null && bundles[url].assetBundle.mainAsset == null))
			bundles[url] = new WWW(url);

		return bundles[url];
	}

	public bool ConfigReady
	{
		get
		{
			if (!GetBundle(baseName + ".txt").isDone)
				return false;

			foreach (CharacterElement element in elements)
			{
				if (!GetBundle(element.bundleName).isDone)
					return false;
			}

			return true;
		}
	}

	public GameObject Generate()
	{
		GameObject character = Object.Instantiate(GetBundle(baseName + ".txt").assetBundle.mainAsset) as GameObject;
		character.name = baseName;
		Transform[] skeletonBones = character.GetComponent<SkinnedMeshRenderer>().bones;

		foreach (CharacterElement element in elements)
		{
			GameObject part = Object.Instantiate(GetBundle(element.bundleName).assetBundle.mainAsset) as GameObject;
			part.name = element.name;
			part.transform.parent = character.transform;
			part.transform.localPosition = Vector3.zero;
			part.transform.localRotation = Quaternion.identity;
			part.transform.localScale = Vector3.one;

			// Every part is skinned on the base's skeleton.
			part.GetComponent<SkinnedMeshRenderer>().bones = skeletonBones;
		}

		return character;
	}
}
