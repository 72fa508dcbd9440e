/*
 * Represents one turret button in the build menu. Awake reads the name and cost for id from
 * TurretManager.turretData and decides whether the turret is unlocked. An unlocked button is shown
 * in white with its shortcut and registered with the parent BuildMenuGroup. A locked button is
 * blacked out and its component disabled. While enabled, hover and press events from the
 * tk2dUIItem are forwarded to the group.
 */
using UnityEngine;

[System.Serializable]
public class BuildMenuItem : MonoBehaviour
{
	BuildMenuGroup buildGroup;
	tk2dUIItem uiItem;
	tk2dSprite sprite;
	
	public int turretUnlocked;
	public int id;
	public string turretName;
	public int cost = 0;
	
	public GameObject selector;
	public tk2dTextMesh shortcutKey;

	public virtual void Awake ()
	{
		HideSelector();
		sprite = (tk2dSprite) GetComponent(typeof(tk2dSprite));
		// The parent transform must carry a BuildMenuGroup, or the registration below fails.
		buildGroup = (BuildMenuGroup) transform.parent.GetComponent(typeof(BuildMenuGroup));
		uiItem = (tk2dUIItem) GetComponent(typeof(tk2dUIItem));
		
		turretName =  TurretManager.turretData[id].name;
		cost = TurretManager.turretData[id].cost;
		
		HideSelector();
		
		//use this on launch
		if (TurretManager.unlockAllTurrets && Application.isEditor)
			turretUnlocked = 1;
		else
			turretUnlocked = MyPlayerPrefs.GetInt("turretUnlock" + id, -1);
			
		// Turret 16 is always unlocked, whatever the stored value.
		if (id == 16) turretUnlocked = 1;
			
		if (turretUnlocked == 1)
		{
			sprite.color = Color.white;
			
			buildGroup.RegisterButton(this);
			
			shortcutKey.text = TurretManager.turretData[id].keyboardShortcut;
			shortcutKey.Commit();
			
		}
		else
		{
			sprite.color = Color.black;
			
			shortcutKey.text = string.Empty;
			shortcutKey.Commit();
			
			// Being disabled during Awake, a locked button never runs OnEnable, so it never
			// subscribes to input events.
			enabled = false;
		}
	}

	public virtual void OnEnable ()
	{
		// Subscribing here and unsubscribing in OnDisable keeps handlers from piling up across
		// enable cycles.
		uiItem.OnHoverOver += HoverOver;
		uiItem.OnDown += Clicked;
	}
	
	public virtual void OnDisable ()
	{
		uiItem.OnHoverOver -= HoverOver;
		uiItem.OnDown -= Clicked;
	}
	
	public virtual void HoverOver ()
	{
		// Hover is ignored in gamepad mode.
		if (InputUtility.gamepadMode) return;
		// The cost is read again on each hover, so the label shows the current turretData value.
		cost = TurretManager.turretData[id].cost;
		buildGroup.HoverOver(this);
	}
	
	public virtual void Clicked ()
	{
		buildGroup.Clicked(this);
	}
	
	public virtual void ShowSelector ()
	{
		selector.SetActive(true);
	}
	
	public virtual void HideSelector ()
	{
		selector.SetActive(false);
	}
}
