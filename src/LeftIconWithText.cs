/*
 * A HUD counter: an icon on the left and a SpriteText label beside it that shows Text. _transform is
 * cached in Awake, so HUDManager can read and animate its scale from its own Start on.
 */
using UnityEngine;

public class LeftIconWithText : MonoBehaviour
{
	public SpriteText sprTxtLabel;

	[HideInInspector]
	public Transform _transform;

	public string Text
	{
		set { sprTxtLabel.Text = value; }
	}

	void Awake()
	{
		_transform = transform;
	}
}
