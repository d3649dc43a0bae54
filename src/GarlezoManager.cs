/*
 * Runs a startup handshake with a remote service and keeps what it returns in PlayerPrefs for the
 * rest of the game. Start first seeds default texts for the current language. The ActivateGarlezo
 * coroutine then fetches an access XML, and only when that reply has Activate equal to 1 does
 * ConfigGarlezo fetch a second XML from the URL the first one supplied. Popup, button and link
 * getters later read the PlayerPrefs keys and pick offline, subscriber or non-subscriber text.
 * Each request's query string is built from AppSettings and LANG values and ends with a signature
 * from getMd5Hash using hmacMd5Key.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using System.Security.Cryptography;
using System.Xml;
using System.Linq;

public class GarlezoManager : MonoBehaviour
{
	/// <summary>
	/// Singleton set by the first instance's Awake.
	/// </summary>
	public static GarlezoManager manager;
	
	public bool debugGarlezo;
	[HideInInspector]
	private string debugString
		=string.Empty;
	/// <summary>
	/// Writes are dropped unless debugGarlezo is on, so the text stays empty in normal runs; reads
	/// return the stored value.
	/// </summary>
	public string DebugString
	{
		get{return this.debugString;}
		set
		{
			if(this.debugGarlezo)
			{
				this.debugString=value;
			}
		}
	}
	public GUIStyle styleDebug;
	private Vector2 scrollDebug;
	public bool loadNextLevelAfterStart;
	
	public string urlGarlezoAccessRequest;
	public string urlGarlezoDefaultScoreRequest;
	public string urlGarlezoDefaultInfoRequest;
	
	/// <summary>
	/// Composite format strings filled by the properties below, so their placeholders must follow
	/// that argument order: {0} to {2} are platform, name and version, repeated as {3} to {5}, then
	/// {6} is the language and {7} the UDID.
	/// </summary>
	public string formatStringParametersAccessRequest;
	public string formatStringParametersConfigRequest;
	public string formatStringParametersScoreRequest;
	public string formatStringParametersLateScoreRequest;
	public string formatStringParametersInfosRequest;
	
	/// <summary>
	/// The signature at {8} hashes only the UDID, so it does not change with language or version.
	/// </summary>
	private string stringParametersAccessRequest
	{
		get
		{
			return string.Format(
				this.formatStringParametersAccessRequest,
				AppSettings.manager.plateformName,
				AppSettings.manager.appName,
				AppSettings.manager.appVersion,
				AppSettings.manager.plateformName,
				AppSettings.manager.appName,
				AppSettings.manager.appVersion,
				LANG.manager.lang,
				AppSettings.manager.UDID,
				this.getMd5Hash(this.hmacMd5Key,AppSettings.manager.UDID)
			);
		}
	}
	/// <summary>
	/// Same arguments as the access parameters plus the constant 1 at {8}, which moves the
	/// signature to {9}.
	/// </summary>
	private string stringParametersConfigRequest
	{
		get
		{
			return string.Format(
				this.formatStringParametersConfigRequest,
				AppSettings.manager.plateformName,
				AppSettings.manager.appName,
				AppSettings.manager.appVersion,
				AppSettings.manager.plateformName,
				AppSettings.manager.appName,
				AppSettings.manager.appVersion,
				LANG.manager.lang,
				AppSettings.manager.UDID,
				1,
				this.getMd5Hash(this.hmacMd5Key,AppSettings.manager.UDID)
			);
		}
	}
	private string stringParametersInfosRequest
	{
		get
		{
			return string.Format(
				this.formatStringParametersInfosRequest,
				AppSettings.manager.plateformName,
				AppSettings.manager.appName,
				AppSettings.manager.appVersion,
				AppSettings.manager.plateformName,
				AppSettings.manager.appName,
				AppSettings.manager.appVersion,
				LANG.manager.lang,
				AppSettings.manager.UDID,
				this.getMd5Hash(this.hmacMd5Key,AppSettings.manager.UDID)
			);
		}
	}
	
	/// <summary>
	/// The signature at {12} covers UDID, the two fixed fields, score and time joined by
	/// underscores; e.g. score 250 and time 90 sign "&lt;UDID&gt;_NA_none_250_90".
	/// </summary>
	private string StringParametersScoreRequest(
		int score
		,int timePlayed
	)
	{
		return string.Format(
			this.formatStringParametersScoreRequest,
			AppSettings.manager.plateformName,
			AppSettings.manager.appName,
			AppSettings.manager.appVersion,
			AppSettings.manager.plateformName,
			AppSettings.manager.appName,
			AppSettings.manager.appVersion,
			LANG.manager.lang,
			AppSettings.manager.UDID,
			"NA",
			"none",
			score,
			timePlayed,
			this.getMd5Hash(this.hmacMd5Key,string.Format("{0}_{1}_{2}_{3}_{4}",AppSettings.manager.UDID,"NA","none",score,timePlayed))
		);
	}
	
	/// <summary>
	/// Set by ActivateGarlezo from the url element of the access reply; ConfigGarlezo puts it in
	/// front of its query string.
	/// </summary>
	[HideInInspector]
	internal string urlGarlezoConfigRequest		=string.Empty;
	/// <summary>
	/// Each link getter reads a PlayerPrefs key that a server reply may have written, and falls
	/// back to urlGarlezoLandingPage when the key is missing or empty.
	/// </summary>
	public string urlGarlezoFromMenuPopup
	{
		get
		{
			if(
				!PlayerPrefs.HasKey("UrlGarlezoFromMenuPopup")
				||string.IsNullOrEmpty(PlayerPrefs.GetString("UrlGarlezoFromMenuPopup"))
			)
			{
				return this.urlGarlezoLandingPage;
			}
			return PlayerPrefs.GetString("UrlGarlezoFromMenuPopup");
		}
	}
	public string urlGarlezoFromGameOverPopup
	{
		get
		{
			if(
				!PlayerPrefs.HasKey("UrlGarlezoFromGameOverPopup")
				||string.IsNullOrEmpty(PlayerPrefs.GetString("UrlGarlezoFromGameOverPopup"))
			)
			{
				return this.urlGarlezoLandingPage;
			}
			return PlayerPrefs.GetString("UrlGarlezoFromGameOverPopup");
		}
	}
	public string urlGarlezoFromPlayPopup
	{
		get
		{
			if(
				!PlayerPrefs.HasKey("UrlGarlezoFromPlayPopup")
				||string.IsNullOrEmpty(PlayerPrefs.GetString("UrlGarlezoFromPlayPopup"))
			)
			{
				return this.urlGarlezoLandingPage;
			}
			return PlayerPrefs.GetString("UrlGarlezoFromPlayPopup");
		}
	}
	public string urlGarlezoFromOptionsChallenge
	{
		get
		{
			if(
				!PlayerPrefs.HasKey("UrlGarlezoFromOptionsChallenge")
				||string.IsNullOrEmpty(PlayerPrefs.GetString("UrlGarlezoFromOptionsChallenge"))
			)
			{
				return this.urlGarlezoLandingPage;
			}
			return PlayerPrefs.GetString("UrlGarlezoFromOptionsChallenge");
		}
	}
	public string urlGarlezoFromLogo
	{
		get
		{
			if(
				!PlayerPrefs.HasKey("UrlGarlezoFromLogo")
				||string.IsNullOrEmpty(PlayerPrefs.GetString("UrlGarlezoFromLogo"))
			)
			{
				return this.urlGarlezoLandingPage;
			}
			return PlayerPrefs.GetString("UrlGarlezoFromLogo");
		}
	}
	
	/// <summary>
	/// Set by ConfigGarlezo; if the config reply lacks UrlGarlezo it stays empty, and so do the
	/// fallbacks of the link getters above.
	/// </summary>
	[HideInInspector]
	public string urlGarlezoLandingPage		=string.Empty;
	[HideInInspector]
	public string urlGarlezoScoreRequest		=string.Empty;
	[HideInInspector]
	public string urlGarlezoInfosRequest		=string.Empty;
	
	/// <summary>
	/// True only when the stored value parses as the integer 1; a missing key or text such as "yes"
	/// gives false.
	/// </summary>
	public bool squeezeMenuPopup
	{
		get
		{
			if(!PlayerPrefs.HasKey("DirectButtonMenuToGarlezo")){return false;}
			int result;
			if(!int.TryParse(PlayerPrefs.GetString("DirectButtonMenuToGarlezo"),out result)){return false;}
			return result==1;
		}
	}
	
	public GameObject garlezoMenuButtonGOPrefab;
	public GameObject garlezoMenuPopup;
	public GameObject garlezoPlayPopup;
	public GameObject garlezoGameOverPopup;
	
	/// <summary>
	/// Appended after an underscore to every string that getMd5Hash signs.
	/// </summary>
	public string hmacMd5Key;
	
	public GameObject temporaryMessage;
	
	/// <summary>
	/// Start resets it to false, and it becomes true only when the access reply gives Activate 1;
	/// it gates the menu button, score uploads and online texts.
	/// </summary>
	[HideInInspector]
	public bool activateGarlezo;
	private bool subscriber;
	/// <summary>
	/// ConfigGarlezo sets it when it ends; ActivateGarlezo sets it on a failed reply or an Activate
	/// value that is missing or not a number.
	/// </summary>
	[HideInInspector]
	public bool canDisplayMenuButton;
	
	/// <summary>
	/// Carries the URL from OpenWebGarlezo to the deferred ActuallyOpenWebView, because Invoke
	/// cannot pass arguments.
	/// </summary>
	private string urlForActuallyOpenWebView=string.Empty;
	
	/// <summary>
	/// One entry per language; Start uses the first entry whose lang matches the current language.
	/// </summary>
	public DefaultGarlezoTexts[] defaultGarlezoTexts;
	/// <summary>
	/// A duplicate destroys its own GameObject and leaves the static reference pointing at the
	/// first instance.
	/// </summary>
	private void Awake()
	{
		if(GarlezoManager.manager)
		{
			Destroy(this.gameObject);
		}
		else
		{
			GarlezoManager.manager=this;
			DontDestroyOnLoad(this.gameObject);
		}
	}
	/// <summary>
	/// While active, recreates the menu button whenever a Menu exists and no GarlezoMenuButton has
	/// registered, so each new menu gets one.
	/// </summary>
	private void Update()
	{
		if(
			this.activateGarlezo
			&&Menu.manager
			&&!GarlezoMenuButton.manager
		)
		{
			this.DisplayMenuButton();
		}
	}
	/// <summary>
	/// Wires the button to call GarlezoButtonHasBeenHit on the Menu by name before adding it to the
	/// menu's GUI.
	/// </summary>
	private void DisplayMenuButton()
	{
		GameObject newButton=Instantiate(this.garlezoMenuButtonGOPrefab) as GameObject;
		UIButton scriptUIButton=newButton.GetComponent<UIButton>();
		scriptUIButton.scriptWithMethodToInvoke=Menu.manager;
		scriptUIButton.methodToInvoke="GarlezoButtonHasBeenHit";
		if(Menu.manager)
		{
			Menu.manager.AddToGUI(newButton);
		}
	}
	
	/// <summary>
	/// The offline text is a format string whose {0} to {2} placeholders become line breaks.
	/// </summary>
	private string PlayPopupContent()
	{
		string result=string.Empty;
		if(!activateGarlezo)
		{
			result=string.Format(PlayerPrefs.GetString("TextOfflinePopupPlay"),"\n","\n","\n");
		}
		else if(subscriber)
		{
			result=PlayerPrefs.GetString("TextOnlineSubscriberPopupPlay");
		}
		else
		{
			result=PlayerPrefs.GetString("TextOnlineNonSubscriberPopupPlay");
		}
		return result;
	}
	
	/// <summary>
	/// Puts a fixed Game Over header and a zero score line before the state text; here the offline
	/// text is used as stored, without formatting.
	/// </summary>
	public string GameOverPopupContent()
	{
		string result="Game Over\n"+LANG.manager.TEXT("YOUR_SCORE")+" none: 0\n";
		if(!activateGarlezo)
		{
			result+=PlayerPrefs.GetString("TextOfflineGameOver");
		}
		else if(subscriber)
		{
			result+=PlayerPrefs.GetString("TextOnlineSubscriberGameOver");
		}
		else
		{
			result+=PlayerPrefs.GetString("TextOnlineNonSubscriberGameOver");
		}
		return result;
	}
	
	public string MenuPopupContent()
	{
		string result=string.Empty;
		if(!activateGarlezo)
		{
			result=string.Format(PlayerPrefs.GetString("TextOfflinePopupMenu"),"\n","\n","\n");
		}
		else if(subscriber)
		{
			result=PlayerPrefs.GetString("TextOnlineSubscriberPopupMenu");
		}
		else
		{
			result=PlayerPrefs.GetString("TextOnlineNonSubscriberPopupMenu");
		}
		return result;
	}
	
	private void ActuallyOpenWebView()
	{
		Application.OpenURL(this.urlForActuallyOpenWebView);
	}
	
	/// <summary>
	/// Invoke with zero delay opens the browser later instead of inside the caller's button
	/// handler.
	/// </summary>
	public void OpenWebGarlezo(string url)
	{
		this.urlForActuallyOpenWebView=url;
		this.Invoke("ActuallyOpenWebView",0f);
	}
	
	/// <summary>
	/// The texture is always null, so the button shows text only.
	/// </summary>
	public GUIContent MenuButtonContent()
	{
		string text=string.Empty;
		Texture texture=null;
		if(!this.activateGarlezo)
		{
			text=PlayerPrefs.GetString("TextOfflineButtonMenu");
		}
		else if(this.subscriber)
		{
			text=PlayerPrefs.GetString("TextOnlineSubscriberButtonMenu");
		}
		else
		{
			text=PlayerPrefs.GetString("TextOnlineNonSubscriberButtonMenu");
		}
		return new GUIContent(text, texture);
	}
	
	/// <summary>
	/// Stores each child of the first node under its element name, trimmed, but only where the key
	/// is not set yet, so values saved from earlier server replies win over these defaults.
	/// </summary>
	private void SetupDefaultOfflineTexts(string xml)
	{
		XmlDocument xmlDoc=new XmlDocument();
		xmlDoc.LoadXml(xml);
		XmlNode root=xmlDoc.FirstChild;
		foreach (XmlNode node in root.ChildNodes)
		{
			if(!PlayerPrefs.HasKey(node.Name))
			{
				PlayerPrefs.SetString(node.Name,node.InnerText.Trim());
			}
		}
	}
	
	private void LoadNextLevel()
	{
		Application.LoadLevel(Application.loadedLevel+1);
	}
	
	/// <summary>
	/// Order matters: defaults are written first so ConfigGarlezo can replace them, and the config
	/// request waits until activation has set its URL. The next level loads 0.1 s after both
	/// finish, whatever they returned.
	/// </summary>
	private IEnumerator Start()
	{
		this.subscriber=false;
		this.activateGarlezo=false;
		this.canDisplayMenuButton=false;
		
		// Null when no entry matches the language, and then no defaults are written.
		DefaultGarlezoTexts defaultTexts=this.defaultGarlezoTexts.FirstOrDefault((t)=>t.lang==LANG.manager.lang);
		if(defaultTexts!=null)
		{
			this.SetupDefaultOfflineTexts(defaultTexts.xml.text);
		}
		
		yield return this.StartCoroutine(this.ActivateGarlezo());
		if(this.activateGarlezo)
		{
			yield return this.StartCoroutine(this.ConfigGarlezo());
		}
		
		if(this.loadNextLevelAfterStart)
		{
			this.Invoke("LoadNextLevel",0.1f);
		}
	}
	
	#region MD5
	/// <summary>
	/// Hashes input, an underscore and then key, e.g. input "abc" with key "k" hashes "abc_k", and
	/// returns the hex digest; the length passed is the character count.
	/// </summary>
	public string getMd5Hash(string key,string input)
	{
		MD5.MD5 md5=new MD5.MD5();
		md5.init();
		string str=input+"_"+key;
		md5.update(str.ToCharArray(),(ulong)str.Length);
		md5.md5final();
		return md5.toHexString();
	}
	#endregion
	
	#region GARLEZO REQUESTS
	/// <summary>
	/// Returns false instead of throwing when the reply is not well-formed XML.
	/// </summary>
	private bool TryLoadXml(XmlDocument xmlDoc,string xml)
	{
		try
		{
			xmlDoc.LoadXml(xml);
			return true;
		}
		catch(XmlException)
		{
			return false;
		}
	}
	
	/// <summary>
	/// A reply counts only with no error, a literal &lt;GARLEZO&gt; tag and valid XML; Activate 1
	/// turns the service on and takes the config URL from url, while any other number leaves it
	/// off.
	/// </summary>
	private IEnumerator ActivateGarlezo()
	{
		string url=this.urlGarlezoAccessRequest
					+this.stringParametersAccessRequest;
		WWW www=new WWW(url);
		
		yield return www;
		XmlDocument xmlDoc=new XmlDocument();
		// A null resolver keeps the parser from fetching external resources named in the reply.
		xmlDoc.XmlResolver=null;
		if(string.IsNullOrEmpty(www.error)&&www.text.Contains("<GARLEZO>")&&this.TryLoadXml(xmlDoc,www.text))
		{
			XmlNodeList rootList=xmlDoc.GetElementsByTagName("GARLEZO");
			int activate;
			
			if(rootList.Count==0)
			{
				activate=0;
				this.canDisplayMenuButton=true;
			}
			else
			{
				XmlNode root=rootList[0];
		        XmlNode nodeActivate=root["Activate"];
				XmlNode nodeUrl=root["url"];
				
				if(nodeActivate==null || !int.TryParse(nodeActivate.InnerText,out activate))
				{
					activate=0;
					this.canDisplayMenuButton=true;
				}
			
				if(activate==1)
				{
					this.activateGarlezo=true;
					if(nodeUrl!=null)
					{
						this.urlGarlezoConfigRequest=nodeUrl.InnerText;
					}
				}
			}
		}
		else 
        {
			if(!string.IsNullOrEmpty(www.error))
			{
				Debug.Log("GARLEZO ERROR FICHIER ACTIVATION NON RECU error = " + www.error);
			}
			else
			{
				Debug.Log("GARLEZO ERROR FICHIER ACTIVATION NON RECU text = " + www.text);
			}
			this.canDisplayMenuButton=true;
        }
	}
	
	/// <summary>
	/// On a valid reply, Subscriber sets the subscriber flag, three URL elements set the landing,
	/// score and info URLs, and every other child overwrites the PlayerPrefs key of its name. A
	/// failed reply leaves all of these unchanged.
	/// </summary>
	private IEnumerator ConfigGarlezo()
	{
		string url=this.urlGarlezoConfigRequest
					+this.stringParametersConfigRequest;
		WWW www=new WWW(url);
		
		yield return www;
		XmlDocument xmlDoc=new XmlDocument();
		xmlDoc.XmlResolver=null;
		if(string.IsNullOrEmpty(www.error)&&www.text.Contains("<GARLEZO>")&&this.TryLoadXml(xmlDoc,www.text))
		{
			XmlNodeList rootList=xmlDoc.GetElementsByTagName("GARLEZO");
			if(rootList.Count!=0)
			{
				XmlNode root=rootList[0];
				
				XmlNode nodeSubscriber=root["Subscriber"];
				if(nodeSubscriber!=null)
				{
					int intSubs=0;
					// A value that is not a number leaves 0, so subscriber becomes false.
					int.TryParse(nodeSubscriber.InnerText,out intSubs);
					this.subscriber=intSubs==1;
				}
				
				XmlNode nodeUrlGarlezo=root["UrlGarlezo"];
				if(nodeUrlGarlezo!=null)
				{
					this.urlGarlezoLandingPage=nodeUrlGarlezo.InnerText;
				}
				
				XmlNode nodeUrlScore=root["UrlScore"];
				if(nodeUrlScore!=null)
				{
					this.urlGarlezoScoreRequest=nodeUrlScore.InnerText;
				}
				
				XmlNode nodeUrlInfos=root["UrlInfos"];
				if(nodeUrlInfos!=null)
				{
					this.urlGarlezoInfosRequest=nodeUrlInfos.InnerText;
				}
				
				foreach (XmlNode node in root.ChildNodes)
				{
					if(
						node.Name!="Subscriber"
						&&node.Name!="UrlGarlezo"
						&&node.Name!="UrlScore"
						&&node.Name!="UrlInfos"
					)
					{
						PlayerPrefs.SetString(node.Name,node.InnerText.Trim());
					}
				}
			}
		}
		this.canDisplayMenuButton=true;
	}
	
	/// <summary>
	/// Does nothing unless activation succeeded; the upload runs as a coroutine and the caller does
	/// not wait for it.
	/// </summary>
	public void UpdateScore(
		int score
		,int timePlayed
	)
	{
		if(this.activateGarlezo)
		{
			this.StartCoroutine(this.UpdateScoreCoroutine(score,timePlayed));
		}
	}
	
	private IEnumerator UpdateScoreCoroutine(	
		int score
		,int timePlayed
	)
	{
		// Falls back to the inspector default when the config reply gave no UrlScore.
		string url=this.urlGarlezoScoreRequest;
		
		if(string.IsNullOrEmpty(url))
		{
			url=this.urlGarlezoDefaultScoreRequest;
		}
		
		
		url+=this.StringParametersScoreRequest(score,timePlayed);
		WWW www=new WWW(url);
		
		yield return www;
		XmlDocument xmlDoc=new XmlDocument();
		xmlDoc.XmlResolver=null;
		if(string.IsNullOrEmpty(www.error)&&www.text.Contains("<GARLEZO>")&&this.TryLoadXml(xmlDoc,www.text))
		{
			XmlNodeList rootList=xmlDoc.GetElementsByTagName("GARLEZO");
			if(rootList.Count!=0)
			{
				XmlNode root=rootList[0];
				// Each child element overwrites the PlayerPrefs key of the same name, so a score
				// reply can update texts or links.
				foreach (XmlNode node in root.ChildNodes)
				{
					PlayerPrefs.SetString(node.Name,node.InnerText.Trim());
				}
			}
		}
	}
	
	/// <summary>
	/// Deletes INFOSKLOOB_0, INFOSKLOOB_1 and so on, stopping at the first missing index or after
	/// 1000, so any keys after a gap remain.
	/// </summary>
	private void ResetInfosGarlezo()
	{
		for(int i=0;i<1000;i++)
		{
			if(PlayerPrefs.HasKey("INFOSKLOOB_"+i))
			{
				PlayerPrefs.DeleteKey("INFOSKLOOB_"+i);
			}
			else
			{
				break;
			}
		}
		this.infosGarlezoPresent=false;
		this.strInfosGarlezoFormated=string.Empty;
	}
	
	[HideInInspector]
	public string strInfosGarlezoFormated	=string.Empty;
	internal bool infosGarlezoPresent;
	/// <summary>
	/// Derived from the formatted text, not from the infosGarlezoPresent field.
	/// </summary>
	public bool InfosGarlezoPresent
	{
		get
		{
			return !string.IsNullOrEmpty(this.strInfosGarlezoFormated);
		}
	}
	
	/// <summary>
	/// Stored entries have the form name|score; a missing index gives an empty string.
	/// </summary>
	public string GetInfoGarlezo(int index)
	{
		if(PlayerPrefs.HasKey("INFOSKLOOB_"+index))
		{
			return PlayerPrefs.GetString("INFOSKLOOB_"+index);
		}
		return string.Empty;
	}
	
	
	/// <summary>
	/// For each child of the GARLEZO root it reads the Name and Score attributes, stores name|score
	/// under INFOSKLOOB_ plus the zero-based index, and adds a line with the name padded to 15
	/// characters. An empty name becomes player plus its one-based position, so the third child
	/// gives player3.
	/// </summary>
	private void UpdateInfosGarlezo(string xmlInfoText)
	{
		this.debugString+="INFOS GARLEZO\n"+xmlInfoText;
		XmlDocument xmlDoc=new XmlDocument();
		xmlDoc.XmlResolver=null;
		xmlDoc.LoadXml(xmlInfoText);
		XmlNodeList rootList=xmlDoc.GetElementsByTagName("GARLEZO");
		if(xmlDoc!=null && rootList.Count>0)
		{
			XmlNode root=rootList[0];
			this.strInfosGarlezoFormated=string.Empty;
			for(int i=0;i<root.ChildNodes.Count;i++)
			{
				this.infosGarlezoPresent=true;
				string strName=string.IsNullOrEmpty(root.ChildNodes[i].Attributes["Name"].Value)?"player"+(i+1):root.ChildNodes[i].Attributes["Name"].Value;
				string strScore=root.ChildNodes[i].Attributes["Score"].Value;
				PlayerPrefs.SetString("INFOSKLOOB_"+i,strName+"|"+strScore);
				this.strInfosGarlezoFormated+=strName.PadRight(15)+strScore+"\n";
			}
		}
	}
	#endregion
	
	/// <summary>
	/// Inspector entry that pairs a language with its XML asset of default texts.
	/// </summary>
	[System.Serializable]
	public class DefaultGarlezoTexts
	{
		public LANG.LANGUAGE lang;
		public TextAsset xml;
	}
}
