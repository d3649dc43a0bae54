/*
 * Application identity and build switches, shared by every scene: platform, name and version sent
 * to the servers, the beta flag, the frame rate the game runs at, the data reset switch, the
 * "more games" link, and the device id (generated once and kept in PlayerPrefs). getMd5Hash signs
 * a request parameter with the application's own key.
 */
using UnityEngine;

public class AppSettings : MonoBehaviour
{
	public static AppSettings manager;

	public string plateformName;
	public string appName;
	public string appVersion;

	public bool isBeta;
	public string appBetaVersion;

	public int targetFrameRate = 30;

	// wipes the saved accessories, customisation, species and credits at start
	public bool resetData;

	public string urlOtherGames;
	public string moreGamesParametersString;

	public string hmacMd5Key;

	private const string UDID_PREFS_KEY = "APP_UDID";

	public string UDID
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
			return;
		}

		Application.targetFrameRate = targetFrameRate;

		if (!PlayerPrefs.HasKey(UDID_PREFS_KEY))
		{
			PlayerPrefs.SetString(UDID_PREFS_KEY, System.Guid.NewGuid().ToString("N"));
			PlayerPrefs.Save();
		}
		UDID = PlayerPrefs.GetString(UDID_PREFS_KEY);
	}

	// the application has just been opened: the menu lowers this flag once it has started
	void Start()
	{
		FlagsManager.manager.SetFlag("APP_HAS_JUST_BEEN_OPEN", true);
	}

	public string getMd5Hash(string input)
	{
		MD5.MD5 md5 = new MD5.MD5();
		md5.init();
		string hashKey = input + "_" + hmacMd5Key;
		md5.update(hashKey.ToCharArray(), (ulong)hashKey.Length);
		md5.md5final();
		return md5.toHexString();
	}
}
