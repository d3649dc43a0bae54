/*
 * Fetches the texts the game uses when it shares on social networks (the Facebook message, link and
 * link name) from the server, the way GameParameters fetches its parameters, and is ready once they
 * have been read. A single instance persists across scene loads.
 */
using UnityEngine;
using System.Collections;

public class SocialNetworkDALTELIXManager : MonoBehaviour
{
	public static SocialNetworkDALTELIXManager manager;

	public string urlSocialInfosRequest;
	public string formatStringSocialInfosRequest;

	[System.Serializable]
	public class FacebookInfos
	{
		public string FacebookMessage;
		public string FacebookLink;
		public string FacebookLinkName;
	}

	[HideInInspector]
	public FacebookInfos facebookInfos = new FacebookInfos();

	[HideInInspector]
	public bool isReady = false;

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

	string stringSocialInfosRequest
	{
		get
		{
			return string.Format(
				formatStringSocialInfosRequest,
				AppSettings.manager.plateformName,
				AppSettings.manager.appName,
				AppSettings.manager.appVersion,
				AppSettings.manager.plateformName,
				AppSettings.manager.appName,
				AppSettings.manager.appVersion,
				LANG.manager.lang,
				AppSettings.manager.UDID,
				AppSettings.manager.getMd5Hash(AppSettings.manager.UDID)
			);
		}
	}

	IEnumerator Start()
	{
		WWW www = new WWW(urlSocialInfosRequest + stringSocialInfosRequest);
		yield return www;
		if (string.IsNullOrEmpty(www.error) && www.text.Contains("<SOCIALNETWORK>"))
		{
			System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
			xmlDoc.XmlResolver = null;
			xmlDoc.LoadXml(www.text);
			System.Xml.XmlNode root = xmlDoc.GetElementsByTagName("SOCIALNETWORK")[0];

			facebookInfos.FacebookMessage = root["FacebookMessage"].InnerText;
			facebookInfos.FacebookLink = root["FacebookLink"].InnerText;
			facebookInfos.FacebookLinkName = root["FacebookLinkName"].InnerText;

			isReady = true;
		}
		else
		{
			Debug.LogWarning("SocialNetworkDALTELIXManager: no social infos: " + www.error);
		}
	}
}
