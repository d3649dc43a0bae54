/*
 * A bundle of credits, DNA and market items (bonuses, upgrades, accessories by name, with their
 * quantities). RewardManager.GivePackage grants its contents.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Package : MarketItem
{
	[System.Serializable]
	public class Content
	{
		public string itemName;
		public int qty = 1;
	}

	public int credits;
	public int dna;
	public List<Content> bonuses = new List<Content>();
	public List<Content> upgrades = new List<Content>();
	public List<Content> accessories = new List<Content>();

	public override string goName { get { return ("PACKAGE_" + name); } }
	public override string code { get { return ("PACKAGE" + base.code); } }
}
