/*
 * A credits-tab item: a pack that adds its gain to the credits or the DNA when bought
 * (MarketManager.PurchaseSuccessful), or a one-time doubler such as ADN_X2 or COINS_X2 that counts
 * as owned once bought (CreditsManager.HasBeenBought).
 */
using UnityEngine;

[System.Serializable]
public class Credit : MarketItem
{
	public override string goName { get { return ("CREDIT_" + name); } }
	public override string code { get { return ("CREDIT" + base.code); } }
}
