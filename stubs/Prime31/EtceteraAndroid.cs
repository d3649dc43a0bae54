// Stand-in for the Prime31 Etcetera plugin for Android (EtceteraAndroid): a native alert is printed to the
// console as "[Alert] title: message [button]".
using UnityEngine;

public static class EtceteraAndroid
{
	public static void showAlert(string title, string message, string positiveButton)
	{
		Debug.Log("[Alert] " + title + ": " + message + " [" + positiveButton + "]");
	}
}
