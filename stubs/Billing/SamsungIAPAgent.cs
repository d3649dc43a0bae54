// Stand-in for the Samsung In-App Purchase plugin's SamsungIAPAgent component: it holds the item group id and
// the product ids (the game only fills these; purchases never go through it).
using UnityEngine;

public class SamsungIAPAgent : MonoBehaviour
{
	public string groupId;
	public string[] consumableProductSkus = new string[0];
	public string[] nonconsumableProductSkus = new string[0];
}
