using System;
using UnityEngine;
using System.Xml;
using System.Collections.Generic;
using System.Globalization;

public class EventVariables: MonoBehaviour
{

	static public EventVariables manager;

	
	public string 		eventName;
	public  int 		nSetups;


	public 	TextAsset	setupXMLdefault_SAMSUNG_GT_I9100;
	public 	TextAsset	setupXMLdefault;
	
	private int			indexCurrSetup = 0, indexCopySetup = 0;
	
	private bool		showSetup;
	
	public	List<Setup>	listSetups = new List<Setup>();
	
	public static bool	forceDefaultFile = false;
	
	public	GUIStyle	guiStyleAreas, guiStyleTextes, guiStyleRedText;	
	public	GUISkin		guiSkinScrollView;
	
	public	bool	isDisplayingSetup
	{	
		get{ return showSetup; }
	}
	
	internal void Awake()
	{
		if ( !manager )
		{
			manager = this;
		}		
	}

	internal void AffectVariables(int indexSetup)
	{
		indexCurrSetup = indexSetup;
		
		System.Reflection.MemberInfo[] memberInfos = GetType().GetMembers (System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly);
		
		foreach (System.Reflection.MemberInfo memberInfo in memberInfos) 
		{
			Variable v;
			if (listSetups.Count>0 && listSetups[indexSetup].dicoVariables.TryGetValue(memberInfo.Name,out v)) 
			{
				GetType().InvokeMember(v.name, 
							System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly | System.Reflection.BindingFlags.SetField, null, this, new object[] { v.value });	
				
			}
		}
	}
	
	
	[Serializable]
	public class Setup
	{
		public	bool	setupNotSavedYet;
		public	Dictionary<string,Variable> dicoVariables = new Dictionary<string, Variable>();
	}
	

	private string SetupFileName(int indexSetup)
	{
		return Application.persistentDataPath+"/"+eventName+"_Setup_"+(indexSetup+1).ToString()+".xml";
	}
	[ContextMenu("Load Setup From default file")]
	protected void LoadSetupFromDefaultFile()
	{
		InitSetups();
		
		AffectVariables(0);
	}
	
	internal void SaveSetup(int indexSetup)
	{ 
		System.Xml.XmlWriterSettings xMLWriterSettings = new System.Xml.XmlWriterSettings();
		
		xMLWriterSettings.Encoding = System.Text.Encoding.ASCII; 
		
		xMLWriterSettings.OmitXmlDeclaration = true; 
		
		xMLWriterSettings.Indent = true; 
		
		xMLWriterSettings.IndentChars = "    ";
		
		using (System.Xml.XmlWriter writer = System.Xml.XmlWriter.Create(SetupFileName(indexSetup) , xMLWriterSettings))
		{ 
			writer.WriteStartElement("EVENTVARIABLES");
			
			writer.WriteAttributeString("name", eventName);      
			
			foreach(KeyValuePair<string,Variable> kv in listSetups[indexSetup].dicoVariables)
			{
				writer.WriteStartElement(kv.Value.name);
				writer.WriteAttributeString("min", kv.Value.min.ToString(CultureInfo.InvariantCulture));  	
				writer.WriteAttributeString("max", kv.Value.max.ToString(CultureInfo.InvariantCulture));
				writer.WriteAttributeString("value", kv.Value.value.ToString(CultureInfo.InvariantCulture));
				writer.WriteEndElement(); 	
			}
			
			writer.WriteEndElement();
			
			writer.Flush();
		}  
		
		listSetups[indexSetup].setupNotSavedYet = false;
	}
    
	
	internal	void	LoadSetup(int indexSetup)
	{
		var xmlFile = new System.Xml.XmlDocument();
		xmlFile.XmlResolver = null;
        
		
		if(forceDefaultFile)
		{
			#if UNITY_ANDROID
			if(SystemInfo.deviceModel.ToUpper().Contains("SAMSUNG") && SystemInfo.deviceModel.ToUpper().Contains("GT-I9100") && setupXMLdefault_SAMSUNG_GT_I9100 != null)
			{
				xmlFile.LoadXml(setupXMLdefault_SAMSUNG_GT_I9100.text);
			}
			else
			#endif
			{
				xmlFile.LoadXml(setupXMLdefault.text);
			}
		}
		else
		{
			xmlFile.Load(SetupFileName(indexSetup));
		}
		
		
		listSetups[indexSetup].dicoVariables.Clear();
        var root = xmlFile.FirstChild;
		foreach(XmlNode node in root.ChildNodes)
		{
			listSetups[indexSetup].dicoVariables.Add(node.Name, new Variable(node.Name,
				float.Parse(node.Attributes["min"].Value, CultureInfo.InvariantCulture),
	            float.Parse(node.Attributes["max"].Value, CultureInfo.InvariantCulture),
				float.Parse(node.Attributes["value"].Value, CultureInfo.InvariantCulture)));
		}
		
		
		
		listSetups[indexSetup].setupNotSavedYet = false;
	}
	
	
	public class Variable
	{
		public string 	name;
		public float	value, min, max;
		
		public Variable(string name, float min, float max, float value)
		{
			this.name	= name;
			this.min	= min;
			this.max 	= max;
			this.value	= value;
		}
	}
	
	internal	void InitSetups()
	{
		listSetups.Clear();
		for(int i=0;i<nSetups;i++)
		{
			listSetups.Add(new Setup());
			
			string fileName = SetupFileName(i);
			
			if(forceDefaultFile || !System.IO.File.Exists(fileName))
			{
				#if UNITY_ANDROID
				if(SystemInfo.deviceModel.ToUpper().Contains("SAMSUNG") && SystemInfo.deviceModel.ToUpper().Contains("GT-I9100") && setupXMLdefault_SAMSUNG_GT_I9100 != null)
				{
					System.IO.File.WriteAllText(fileName, setupXMLdefault_SAMSUNG_GT_I9100.text);
				}
				else
				#endif
				{
					System.IO.File.WriteAllText(fileName, setupXMLdefault.text);
				}
			}
			
			LoadSetup(i);
		}
	}
}
