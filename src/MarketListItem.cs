/*
 * A single shop row: it shows its item's state and passes the player's clicks to the MarketList
 * that owns it. MarketList sets the item, state, owner and index when it creates the row, and sets
 * the action, bought and used flags through ResetMarketListItem. The stored action is what the
 * action button sends back.
 */
using UnityEngine;

public class MarketListItem : MonoBehaviour {
	
	public enum STATE {selected,notselected}
	MarketList.BUTTONACTION action;
	bool bought;
	bool used;
	
	public STATE state;
	public SpriteBase iconeSprite;
	[HideInInspector]
	public MarketList marketList;
	[HideInInspector]
	public MarketItem marketItem;
	[HideInInspector]
	public int index;
	
	public GameObject actionButtonGO;
	public SpriteText sprTxtActionButton;
	public PackedSprite sprCheck;
	public PackedSprite sprCoin;
	public Texture2D textureCurrency;
	public SpriteText sprTxtCost;
	public SpriteText sprTxtQty;

	/// <summary>
	/// The check mark is fully transparent when the item is not bought, at alpha 0.3 when it is
	/// bought but not used, and fully opaque when it is used. A bought item also gets a transparent
	/// coin and cost text. Once the action is none, the button is deactivated and nothing here
	/// turns it back on.
	/// </summary>
	public void ResetMarketListItem (MarketList.BUTTONACTION action, bool bought, bool used)
	{
		this.action = action;
		this.bought = bought;
		this.used = used;

		if (action==MarketList.BUTTONACTION.none && actionButtonGO!=null)
			actionButtonGO.SetActive(false);
				
		if (sprTxtActionButton!=null)
		{
			switch (action)
			{
			case MarketList.BUTTONACTION.acheter : sprTxtActionButton.Text = LANG.manager.TEXT("BUY");break;
			case MarketList.BUTTONACTION.equiper : sprTxtActionButton.Text = LANG.manager.TEXT("EQUIP");break;
			
			case MarketList.BUTTONACTION.retirer : sprTxtActionButton.Text = LANG.manager.TEXT("REMOVE");break;
			}
		}
		
		if (sprCheck!=null)
		{
			PackedSprite packedSprite = sprCheck.GetComponent<PackedSprite>();
			Color col = packedSprite.Color;
			
			if (!this.bought)
				col.a = 0;
			else if (!this.used)
				col.a = .3f;
			else
				col.a = 1;
			
			packedSprite.Color = col;
		}
		
		if (sprCoin!=null)
		{
			sprCoin.SetUVs(new Rect (0,0,1,1));
		}

		if (bought)
		{
			if (sprCoin!=null)
			{
				sprCoin.Color = new Color (sprCoin.Color.r, sprCoin.Color.g, sprCoin.Color.b, 0f);
			}
			if (sprTxtCost!=null)
			{
				sprTxtCost.Color = new Color (sprTxtCost.Color.r, sprTxtCost.Color.g, sprTxtCost.Color.b, 0f);
			}
		}
		
		if (sprTxtQty!=null)
			sprTxtQty.Text = marketItem.boughtQty + " " + LANG.manager.TEXT("REMAINING");
	}
	
	void Start ()
	{
		iconeSprite.SetUVs(new Rect (0,0,1,1));
	}
	
	/// <summary>
	/// The row is wrapped in an object array because SendMessage passes a single argument, and
	/// MarketList reads it back as parms[0].
	/// </summary>
	void ButtonHasBeenHit ()
	{
		marketList.SendMessage ("ItemHasBeenChosenInList", new object[]{this});
	}
	
	void ActionButtonHasBeenHit ()
	{
		marketList.SendMessage ("ItemActionButtonHasBeenHit", new object[]{this, action.ToString()});
	}

}
