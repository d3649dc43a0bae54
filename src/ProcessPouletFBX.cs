/*
 * An empty ScriptableObject type that declares no fields or methods.
 */
using UnityEngine;


public class ProcessPouletFBX : ScriptableObject
{
	
}
