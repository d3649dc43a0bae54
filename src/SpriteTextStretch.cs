/*
 * One letter of a SpriteTextStretchManager text: the letter is shown by an EZ GUI SpriteText child,
 * and GetWidth gives its width before the manager scales the letter.
 */
using UnityEngine;

public class SpriteTextStretch : MonoBehaviour
{
	public SpriteText spriteText;

	public string Text
	{
		set { spriteText.Text = value; }
	}

	public void SetColor(Color color)
	{
		spriteText.SetColor(color);
	}

	public float GetWidth(string text)
	{
		return spriteText.GetWidth(text);
	}
}
