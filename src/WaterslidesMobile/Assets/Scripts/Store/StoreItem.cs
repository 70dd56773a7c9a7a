/*
 * Plain serializable record of one store entry, with no methods; effects nests a string-to-string
 * table under each string key.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

[System.Serializable]
public class StoreItem
{
	public string Name;
	public string Desc;
	public string ToolTip;
	public string icon;
	public string configureicon;
	public int CajunCoin_Cost;
	public int SwampBuck_Cost;
	public int RequiredLevel;
	public int Quantity;
	public int CajunCoins_Granted;
	public int SwampBucks_Granted;
	public Dictionary<string,string> stats;
	public Dictionary<string,Dictionary<string,string>> effects;
	public bool DisplayInStore;
	public bool AlreadyOwned;
	public string ToolID;
}
