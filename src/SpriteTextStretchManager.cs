/*
 * Lays out a string as a centered row of prefab letters, one per character, scaled by
 * interpolating from startSize to endSize along the string. Init measures every scaled width
 * first, places letters in a second pass, then shrinks this object if the row exceeds maxWidth;
 * Start runs Init when startAlone is set.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpriteTextStretchManager : MonoBehaviour
{
	public enum ALIGNEMENT
	{
		center = 0,
		tob = 1,
		bottom = 2
	}

	public ALIGNEMENT alignement;

	public string text;

	public GameObject characterGOPrefab;

	public float startSize;

	public float endSize;

	/// <summary>
	/// Zero or negative disables shrink-to-fit.
	/// </summary>
	public float maxWidth = -1f;

	public Color color = Color.white;

	public string layerName = "gui";

	public bool startAlone = true;

	public void Init()
	{
		float maxScale = float.NegativeInfinity;
		float totalWidth = 0f;
		List<SpriteTextStretch> letters = new List<SpriteTextStretch>();
		List<float> widths = new List<float>();
		List<float> spacings = new List<float>();
		for (int i = 0; i < text.Length; i++)
		{
			string letterText = this.text.Substring(i, 1);
			GameObject letterGO = Object.Instantiate(characterGOPrefab) as GameObject;
			letterGO.layer = LayerMask.NameToLayer(layerName);
			letterGO.transform.parent = base.transform;
			letterGO.transform.localEulerAngles = Vector3.zero;
			letterGO.transform.localPosition = Vector3.zero;
			SpriteTextStretch letter = letterGO.GetComponent<SpriteTextStretch>();
			letter.Text = letterText;
			letter.SetColor(color);
			// For "ABC" with sizes 1 to 2, scales are 1, 1.5, 2; Max(1, ...) keeps one-letter text
			// from dividing by zero.
			float scale = Mathf.Lerp(startSize, endSize, (float)i / Mathf.Max(1, this.text.Length - 1));
			letterGO.transform.localScale = Vector3.one * scale;
			float width = letter.GetWidth(letterText) * scale;
			widths.Add(width);
			float spacing = 0f;
			spacings.Add(spacing);
			totalWidth += width + spacing;
			maxScale = Mathf.Max(maxScale, scale);
			letters.Add(letter);
		}
		// Starting at minus half the total centers the row; x advances half a width before and
		// after each letter.
		float x = -totalWidth / 2f;
		for (int j = 0; j < letters.Count; j++)
		{
			SpriteTextStretch letter = letters[j];
			x += widths[j] / 2f;
			letter.transform.localPosition = new Vector3(x, 0f, 0f);
			x += widths[j] / 2f + spacings[j];
		}
		if (maxWidth > 0f && totalWidth > maxWidth)
		{
			base.transform.localScale = Vector3.one * (maxWidth / totalWidth);
		}
	}

	private void Start()
	{
		if (startAlone)
		{
			Init();
		}
	}
}
