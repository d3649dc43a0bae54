// Stand-in for EZ GUI (Above and Beyond Software) controls: AutoSpriteControlBase (what a tap does), UIButton,
// UITextField. SimulateClick() is the host's tap: on an active, enabled control (with its collider enabled,
// while the UIManager is enabled) the input delegates get PRESS then TAP, the control's own action runs,
// scriptWithMethodToInvoke gets methodToInvoke (through MonoBehaviour.Invoke), and a UIScrollList
// above the control records it as LastClickedControl and calls its own methodToInvoke.
using System.Collections.Generic;
using UnityEngine;

public class AutoSpriteControlBase : SpriteBase, IUIObject
{
	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke = "";
	[SerializeField] bool m_controlIsEnabled = true;

	List<EZInputDelegate> inputDelegates = new List<EZInputDelegate>();

	public bool controlIsEnabled
	{
		get { return m_controlIsEnabled; }
	}

	public void AddInputDelegate(EZInputDelegate del)
	{
		inputDelegates.Add(del);
	}

	void SendInput(POINTER_INFO.INPUT_EVENT evt)
	{
		foreach (EZInputDelegate del in inputDelegates.ToArray())
		{
			POINTER_INFO ptr = new POINTER_INFO();
			ptr.evt = evt;
			del(ref ptr);
		}
	}

	public bool SimulateClick()
	{
		if (!gameObject.activeInHierarchy || !enabled || !controlIsEnabled || !UIManager.AcceptsInput) return false;
		if (collider != null && !collider.enabled) return false;

		SendInput(POINTER_INFO.INPUT_EVENT.PRESS);
		SendInput(POINTER_INFO.INPUT_EVENT.TAP);
		OnTapped();
		if (scriptWithMethodToInvoke != null && !string.IsNullOrEmpty(methodToInvoke))
			scriptWithMethodToInvoke.Invoke(methodToInvoke, 0f);

		UIScrollList list = FindAbove<UIScrollList>(transform);
		if (list != null) list.ControlClicked(this);
		return true;
	}

	// What the control itself does on a tap, before its methodToInvoke.
	protected virtual void OnTapped()
	{
	}

	internal static T FindAbove<T>(Transform t) where T : Component
	{
		for (; t != null; t = t.parent)
		{
			T c = t.GetComponent<T>();
			if (c != null) return c;
		}
		return null;
	}
}

public class UIButton : AutoSpriteControlBase
{
}

public class UITextField : AutoSpriteControlBase
{
}
