// Stand-in for the device's push-notification registration: registering gives the device a token and answers the
// registering object on the next frame with the message remoteRegistrationSucceeded(token), as the native plugin does.
using System;
using UnityEngine;

public static class PushNotifications
{
	public static void Register(GameObject receiver)
	{
		string token = Guid.NewGuid().ToString("N");
		Prime31.NextFrame.Run(() => receiver.SendMessage("remoteRegistrationSucceeded", token));
	}
}
