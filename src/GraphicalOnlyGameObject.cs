/*
 * A visual effect that is shown and hidden through its renderers only (its own and its children's),
 * so its GameObject stays active and keeps its place in the hierarchy.
 */
using UnityEngine;

public class GraphicalOnlyGameObject : MonoBehaviour
{
	public Transform _transform
	{
		get { return transform; }
	}

	public void Show()
	{
		SetRenderersEnabled(true);
	}

	public void Hide()
	{
		SetRenderersEnabled(false);
	}

	private void SetRenderersEnabled(bool value)
	{
		Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
		for (int i = 0; i < renderers.Length; i++)
		{
			renderers[i].enabled = value;
		}
	}
}
