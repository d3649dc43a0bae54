/*
 * One piece of the middle parallax layer (a hill, a forest...), listed in an environment's
 * EnvironmentConfig.middlegroundElements. MiddlegroundManager shows it at the right of the view,
 * scrolls it and hides it when it has left the view on the left.
 */
using UnityEngine;

public class MiddlegroundElement : MonoBehaviour
{
	// extent along x, in the MiddlegroundManager's local space
	public float width = 20f;

	public bool isVisible
	{
		get { return gameObject.activeSelf; }
	}

	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
