/*
 * Describes one tip: text key, optional icon, stay time and tap action.
 */
using UnityEngine;

public class Tip : MonoBehaviour {
	
	public string textLANGCode;
	public Texture2D icone;
	public float durationStay;
	public string methodToInvoke;
	
}
