/*
 * Tells when the asset bundles (species tree setup, accessories, character parts) may be loaded
 * from CharacterGenerator.AssetbundleBaseURL: at start it requests one bundle of that place
 * (probeFileName) and sets isReady once it answers; while it does not, it tries again every
 * retryDelay seconds.
 */
using UnityEngine;
using System.Collections;

public class ManageAssetBundles : MonoBehaviour
{
	public static ManageAssetBundles manager;

	// a bundle file that the asset bundle place serves
	public string probeFileName;
	public float retryDelay = 5f;

	public bool isReady
	{
		get;
		private set;
	}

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
		while (!isReady)
		{
			WWW www = new WWW(CharacterGenerator.AssetbundleBaseURL + probeFileName);
			yield return www;

			if (string.IsNullOrEmpty(www.error))
			{
				isReady = true;
			}
			else
			{
				Debug.LogWarning("ManageAssetBundles : asset bundles not reachable at " + CharacterGenerator.AssetbundleBaseURL + " (" + www.error + "), retrying in " + retryDelay + " s");
				yield return new WaitForSeconds(retryDelay);
			}
		}
	}
}
