/*
 * Market item for a character accessory: reward accessories cannot be sold and show in
 * customization only once rewarded, and each accessory lists prefab instances to attach to
 * character bones.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Accessory : MarketItem 
{
	public bool isReward = false;
	public string bodypart;

	public bool hasBeenRewarded
	{
		get{
			// Writes 0 on first read so the key exists; the flag is stored under code plus
			// "REWARDED".
			if(!PlayerPrefs.HasKey(code + "REWARDED"))
			{
				hasBeenRewarded = false;
			}
			return PlayerPrefs.GetInt(code + "REWARDED") == 1;
		}
		set{
			PlayerPrefs.SetInt(code + "REWARDED", value == true ? 1 : 0);
		}
	}

	public	override bool canBeSold
	{
		get
		{
			return !isReward ;
		}
	}

	public bool canBeDisplayedInCustom
	{
		get
		{
			return !isReward || hasBeenRewarded ;
		}
	}

	[System.Serializable]
	public class Instance
	{
		public string 		parent;
		public string		bonesScaleZero;
		public Vector3		localPos;
		public Vector3		localEuler;
		public Vector3		localScale;
		public GameObject 	goPrefab;
	}
	public List<Instance> instances;

	
	public override	string	goName	{	get	{ return ("ACCESSORY_" + category + "_" + name) ;}}
	public override	string 	code	{ get { return ("ACCESSORY" + base.code) ; }}
}
