/*
 * Pooled marker holding a label and a picture. Reading picture.material gives this renderer its
 * own material copy, which OnDestroy frees.
 */
using UnityEngine;

public class FriendScoreOnDistanceLine : PoolableObject
{
	public SpriteText label;
	public MeshRenderer picture;
	
	private bool shouldDestroyMaterial;
	
	public void SetLabelText(string newLabelText)
	{
		this.label.Text = newLabelText;
	}
	
	public void SetPicture(Texture newTexture)
	{
		picture.material.mainTexture = newTexture;
		
		shouldDestroyMaterial = true;
	}
	
	protected void OnDestroy()
	{
		if (shouldDestroyMaterial)
		{
			DestroyImmediate(picture.material);
		}
	}
}
