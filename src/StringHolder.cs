/*
 * An asset whose only data is an array of strings.
 */
using UnityEngine;

public class StringHolder : ScriptableObject
{
	public string[]		content;
}
