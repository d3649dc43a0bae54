// Stand-in for EZ GUI's UIManager: the object that dispatches input to the controls. While it is disabled,
// no control receives a tap (SimulateClick does nothing). instance finds it, or creates it if the scene has none.
using UnityEngine;

public class UIManager : MonoBehaviour
{
	static UIManager s_instance;

	public static UIManager instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = FindObjectOfType(typeof(UIManager)) as UIManager;
				if (s_instance == null) s_instance = new GameObject("UIManager").AddComponent<UIManager>();
			}
			return s_instance;
		}
	}

	internal static bool AcceptsInput
	{
		get
		{
			UIManager m = s_instance != null ? s_instance : FindObjectOfType(typeof(UIManager)) as UIManager;
			return m == null || m.enabled;
		}
	}

	void Awake()
	{
		if (s_instance == null) s_instance = this;
	}
}
