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

	public float maxWidth = -1f;

	public Color color = Color.white;

	public string layerName = "gui";

	public bool startAlone = true;

	public void Init()
	{
		float num = float.NegativeInfinity;
		float num2 = 0f;
		List<SpriteTextStretch> list = new List<SpriteTextStretch>();
		List<float> list2 = new List<float>();
		List<float> list3 = new List<float>();
		for (int i = 0; i < text.Length; i++)
		{
			string text = this.text.Substring(i, 1);
			GameObject gameObject = Object.Instantiate(characterGOPrefab) as GameObject;
			gameObject.layer = LayerMask.NameToLayer(layerName);
			gameObject.transform.parent = base.transform;
			gameObject.transform.localEulerAngles = Vector3.zero;
			gameObject.transform.localPosition = Vector3.zero;
			SpriteTextStretch component = gameObject.GetComponent<SpriteTextStretch>();
			component.Text = text;
			component.SetColor(color);
			float num3 = Mathf.Lerp(startSize, endSize, (float)i / (float)Mathf.Max(1, this.text.Length - 1));
			gameObject.transform.localScale = Vector3.one * num3;
			float num4 = component.GetWidth(text) * num3;
			list2.Add(num4);
			float num5 = 0f;
			list3.Add(num5);
			num2 += num4 + num5;
			num = Mathf.Max(num, num3);
			list.Add(component);
		}
		float num6 = (0f - num2) / 2f;
		for (int j = 0; j < list.Count; j++)
		{
			SpriteTextStretch spriteTextStretch = list[j];
			num6 += list2[j] / 2f;
			spriteTextStretch.transform.localPosition = new Vector3(num6, 0f, 0f);
			num6 += list2[j] / 2f + list3[j];
		}
		if (maxWidth > 0f && num2 > maxWidth)
		{
			base.transform.localScale = Vector3.one * (maxWidth / num2);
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
