// Stand-in for EZ GUI (Above and Beyond Software): POINTER_INFO (what a control's input delegates receive),
// the input delegate type and the control interfaces IUIObject / IUIListObject.
using UnityEngine;

public struct POINTER_INFO
{
	public enum INPUT_EVENT { PRESS, TAP }

	public INPUT_EVENT evt;
}

public delegate void EZInputDelegate(ref POINTER_INFO ptr);

public interface IUIObject
{
	GameObject gameObject { get; }
	Transform transform { get; }
	string name { get; }
}

public interface IUIListObject : IUIObject
{
}
