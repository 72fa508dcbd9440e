using UnityEngine;
using System.Collections;

// A player-made building that is not a turret (Harvester, Beacon): the Commander opens its sell menu instead of a slotting menu.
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
		return HideSellMenu() || ShowSellMenu();
	}
	
	public virtual bool ShowSellMenu()
	{
		if(!sellMenu || underConstruction || sellMenu.activeInHierarchy || !Sequence.allowConstruction)
			return false;
		sellMenu.SetActive(true);
		showMenuTime = Time.frameCount;
		return true;
	}
	
	public virtual bool HideSellMenu()
	{
		if(!sellMenu || underConstruction || !sellMenu.activeInHierarchy)
			return false;
		sellMenu.SetActive(false);
		showMenuTime = Time.frameCount;
		return true;
	}
}
