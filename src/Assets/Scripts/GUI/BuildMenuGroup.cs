/*
 * Coordinates the turret buttons of one build menu, and each unlocked BuildMenuItem registers
 * itself in Awake. Hovering hides every registered selector, shows the hovered one and fills the
 * name and cost labels. Clicking hides the selectors, selects the turret id in TurretManager and
 * closes the menu through BuildMenuController. The labels are cleared each time the group is
 * enabled.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class BuildMenuGroup : MonoBehaviour
{
	List<BuildMenuItem> buttons;
	private TurretManager turretManager;

	public tk2dTextMesh nameText;
	public tk2dTextMesh costText;
	
	private BuildMenuController buildMenuController;
	
	/// <summary>
	/// The list is created at construction, so it already exists whenever a child item's Awake
	/// calls RegisterButton.
	/// </summary>
	public BuildMenuGroup ()
	{
		buttons = new List<BuildMenuItem>();
	}

	public virtual void  Awake ()
	{
		// Relies on an object tagged GameController and on the exact HUD hierarchy path existing.
		turretManager = (TurretManager) GameObject.FindGameObjectWithTag("GameController").GetComponent(typeof(TurretManager));
		buildMenuController = (BuildMenuController) GameObject.Find("MainCamera/HUDCamera/HUD/Anchor (LowerLeft)/Build Menu Controller").GetComponent(typeof(BuildMenuController));
	}
	
	public virtual void OnEnable ()
	{
		nameText.text = string.Empty;
		nameText.Commit();
		costText.text = string.Empty;
		costText.Commit();
	}
	
	public virtual void  RegisterButton ( BuildMenuItem item  )
	{
		buttons.Add(item);
	}
	
	public virtual void  HoverOver ( BuildMenuItem button  )
	{
		HideAll();
		button.ShowSelector();
		nameText.text = button.turretName;
		nameText.Commit();
		// "N0" adds group separators and drops decimals; e.g. 1500 shows as "1,500" under an
		// English culture.
		costText.text = button.cost.ToString("N0");
		costText.Commit();
	}
	
	public virtual void  Clicked ( BuildMenuItem button  )
	{
		HideAll();
		turretManager.SetTurret(button.id);
		buildMenuController.Deselect();
	}
	
	public virtual void  HideAll ()
	{
		// Only registered buttons, which are the unlocked ones, are reached here.
		for (int i = 0; i < buttons.Count; i ++)
			buttons[i].HideSelector();		
	}
}
