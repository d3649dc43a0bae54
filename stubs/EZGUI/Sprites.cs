// Stand-in for EZ GUI (Above and Beyond Software) sprites: SpriteBase and PackedSprite hold their colour,
// size, UV rectangle and material; SpriteText holds its text, colour, character size and maximum width.
// Nothing is drawn.
using UnityEngine;

public class SpriteBase : MonoBehaviour
{
	public float height = 1f;
	public Rect uvRect = new Rect(0f, 0f, 1f, 1f);

	public Color Color { get; set; } = Color.white;

	public void SetColor(Color c)
	{
		Color = c;
	}

	public void SetUVs(Rect uv)
	{
		uvRect = uv;
	}

	public void SetMaterial(Material mat)
	{
		if (renderer != null) renderer.material = mat;
	}
}

public class PackedSprite : SpriteBase
{
}

public class SpriteText : MonoBehaviour
{
	public string text = "";
	public float maxWidth;
	public float characterSize = 1f;

	// Width of a line of text in world units. There are no font metrics here: each glyph counts as
	// 0.6 of characterSize wide (a monospaced approximation).
	public float GetWidth(string s)
	{
		return string.IsNullOrEmpty(s) ? 0f : s.Length * 0.6f * characterSize;
	}

	public string Text
	{
		get { return text; }
		set { text = value ?? ""; }
	}

	public Color Color { get; set; } = Color.white;

	public void SetColor(Color c)
	{
		Color = c;
	}
}
