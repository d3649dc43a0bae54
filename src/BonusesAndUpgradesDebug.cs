/*
 * Holds inspector debug switches and values; sliders keep initialQuantityOfBonuses within 0–20 and
 * highScore within 0–1000000.
 */
using UnityEngine;
// used to test Bonuses and Upgrades

public class BonusesAndUpgradesDebug : MonoBehaviour
{
	public bool forceBonuses;
	public bool forceUpgrades;
	public bool hasUpgrades;
	[Range (0, 20)]
	public int initialQuantityOfBonuses = 10;
	
	public bool forceInAppBonuses;
	
	public bool forceHighScore;
	[Range (0, 1000000)]
	public float highScore;
}
