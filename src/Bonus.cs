/*
 * Market item for a bonus that can be used in game and is offered at game start or at death.
 */
using UnityEngine;

[System.Serializable]
public class Bonus : MarketItem
{
	public bool inGameBonus ;
	public bool destroyWhenHit;
	public Bonus.TIME_PLACEMENT timePlacement = Bonus.TIME_PLACEMENT.start;
	public enum TIME_PLACEMENT
	{
		start, death
	}
	
	public override string goName { get { return ("BONUS_" + name) ; }}
	public override	string code	{ get { return ("BONUS" + base.code) ; }}  
}
