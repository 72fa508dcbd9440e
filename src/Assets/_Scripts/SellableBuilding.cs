using UnityEngine;
using System.Collections;

// A player-made building that is not a turret (Harvester, Beacon): the Commander opens its sell menu instead of a slotting menu.
// Each of them has its own update and sell menu; here are only the declarations they override.
[System.Serializable]
public class SellableBuilding : PlayerMadeBuilding
{
	public GameObject sellMenu;
	[System.NonSerialized]
	public int showMenuTime; // frame the menu was last opened or closed, so that click is not taken twice
	
	public virtual void Update()
	{
	}
	
	public virtual IEnumerator UpdateLoop()
	{
		yield break;
	}
	
	// all three return whether the menu was there to open or close and did
	public virtual bool ToggleSellMenu()
	{
		return false;
	}
	
	public virtual bool ShowSellMenu()
	{
		return false;
	}
	
	public virtual bool HideSellMenu()
	{
		return false;
	}
}
