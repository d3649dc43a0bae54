/*
 * Localisation: the current language (from the device language, English by default), a culture to
 * format numbers in that language, and TEXT(code) which looks a code up in the strings table
 * Resources/LANG.txt. The table's first line names the language of each column after the code
 * (CODE<TAB>English<TAB>French); each other line is CODE<TAB>text<TAB>text, where "\n" is a line
 * break.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class LANG : MonoBehaviour
{
	public static LANG manager;

	public enum LANGUAGE
	{
		English,
		French
	}

	public LANGUAGE lang;

	public CultureInfo cultureInfo
	{
		get
		{
			switch (lang)
			{
			case LANGUAGE.French:
				return CultureInfo.GetCultureInfo("fr-FR");
			default:
				return CultureInfo.GetCultureInfo("en-US");
			}
		}
	}

	private const string TEXTS_RESOURCE_NAME = "LANG";

	private Dictionary<string, Dictionary<LANGUAGE, string>> texts;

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

		lang = (Application.systemLanguage == SystemLanguage.French ? LANGUAGE.French : LANGUAGE.English);

		LoadTexts();
	}

	void LoadTexts()
	{
		texts = new Dictionary<string, Dictionary<LANGUAGE, string>>();

		TextAsset textAsset = Resources.Load(TEXTS_RESOURCE_NAME) as TextAsset;

		List<LANGUAGE> columns = null;
		string[] lines = textAsset.text.Split('\n');
		for (int i = 0; i < lines.Length; i++)
		{
			string line = lines[i].TrimEnd('\r');
			if (line.Trim().Length == 0)
				continue;

			string[] cells = line.Split('\t');
			if (columns == null)
			{
				// header : the language of each column after the code
				columns = new List<LANGUAGE>();
				for (int k = 1; k < cells.Length; k++)
					columns.Add((LANGUAGE)System.Enum.Parse(typeof(LANGUAGE), cells[k].Trim()));
				continue;
			}

			Dictionary<LANGUAGE, string> translations = new Dictionary<LANGUAGE, string>();
			for (int k = 1; k < cells.Length && k <= columns.Count; k++)
				translations[columns[k - 1]] = cells[k].Replace("\\n", "\n");
			texts[cells[0].Trim()] = translations;
		}
	}

	public string TEXT(string code)
	{
		Dictionary<LANGUAGE, string> translations;
		if (code != null && texts.TryGetValue(code, out translations))
		{
			string text;
			if (translations.TryGetValue(lang, out text))
				return text;
		}
		Debug.LogWarning("LANG : no text for code " + code + " in " + lang);
		return code;
	}
}
