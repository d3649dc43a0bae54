// Stand-in for EZ GUI (Above and Beyond Software) panels: UIPanelBase / UIPanel (a numbered panel),
// UIPanelManager (shows one of its child panels at a time: BringIn activates it and deactivates the others)
// and UIPanelTab (a tab control: a tap has the UIPanelManager above it bring its panel in, then calls its
// methodToInvoke).
using UnityEngine;

public class UIPanelBase : MonoBehaviour
{
	public int index;
}

public class UIPanel : UIPanelBase
{
}

public class UIPanelManager : MonoBehaviour
{
	UIPanelBase current;

	public UIPanelBase CurrentPanel
	{
		get { return current; }
	}

	public void BringIn(int panelIndex)
	{
		foreach (UIPanelBase p in GetComponentsInChildren<UIPanelBase>(true))
		{
			if (p.index == panelIndex)
			{
				BringIn(p);
				return;
			}
		}
		Debug.LogWarning("UIPanelManager " + name + ": no panel with index " + panelIndex);
	}

	public void BringIn(UIPanelBase panel)
	{
		foreach (UIPanelBase p in GetComponentsInChildren<UIPanelBase>(true))
			if (p != panel) p.gameObject.SetActive(false);
		panel.gameObject.SetActive(true);
		current = panel;
	}
}

public class UIPanelTab : AutoSpriteControlBase
{
	public UIPanelBase panel;

	protected override void OnTapped()
	{
		UIPanelManager manager = FindAbove<UIPanelManager>(transform);
		if (manager != null && panel != null) manager.BringIn(panel);
	}
}
