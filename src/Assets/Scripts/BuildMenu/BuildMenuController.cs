/*
 * Keeps track of which of five build-menu buttons is selected and keeps a tk2d toggle group and
 * the TurretManager in step with it. Awake finds both objects, and OnEnable and OnDisable attach
 * and detach the button handlers. A press or a hover calls Select with a zero-based index, and
 * Update clears the selection once GameController.isOverUI is false.
 */
using UnityEngine;
using InControl;

[System.Serializable]
public class BuildMenuController : MonoBehaviour {
    public tk2dUIItem menuItem1;
    public tk2dUIItem menuItem2;
    public tk2dUIItem menuItem3;
    public tk2dUIItem menuItem4;
    public tk2dUIItem menuItem5;

    private tk2dUIToggleButtonGroup toggleGroup;
    /// <summary>
    /// Zero-based index of the selected button, or -1 when none is selected; Select, Deselect and
    /// Update all compare against -1.
    /// </summary>
    public int selectedItem;

    private TurretManager turretManager;

    public BuildMenuController()
    {
        selectedItem = -1;
    }

    public virtual void Awake() {
        toggleGroup = (tk2dUIToggleButtonGroup)GetComponent(typeof(tk2dUIToggleButtonGroup));
        turretManager = (TurretManager)GameObject.FindGameObjectWithTag("GameController").GetComponent(typeof(TurretManager));
    }

    public virtual void OnEnable() {
        // OnDown and OnHoverOver both select, so hovering over a button is enough to choose it.
        // Each += here is matched by a -= in OnDisable, so re-enabling the object doesn't add a
        // handler twice.
        menuItem1.OnDown += PressButton1;
        menuItem1.OnHoverOver += PressButton1;
        menuItem2.OnDown += PressButton2;
        menuItem2.OnHoverOver += PressButton2;
        menuItem3.OnDown += PressButton3;
        menuItem3.OnHoverOver += PressButton3;
        menuItem4.OnDown += PressButton4;
        menuItem4.OnHoverOver += PressButton4;
        menuItem5.OnDown += PressButton5;
        menuItem5.OnHoverOver += PressButton5;
    }

    public virtual void OnDisable() {
        menuItem1.OnDown -= PressButton1;
        menuItem1.OnHoverOver -= PressButton1;
        menuItem2.OnDown -= PressButton2;
        menuItem2.OnHoverOver -= PressButton2;
        menuItem3.OnDown -= PressButton3;
        menuItem3.OnHoverOver -= PressButton3;
        menuItem4.OnDown -= PressButton4;
        menuItem4.OnHoverOver -= PressButton4;
        menuItem5.OnDown -= PressButton5;
        menuItem5.OnHoverOver -= PressButton5;
    }

    public virtual void Update() {
        // Hovering the third button sets 2; moving off the menu then resets it to -1.
        if (selectedItem > -1) {
            if (!GameController.isOverUI)
                Deselect();
        }
    }

    public virtual void Deselect() {
        selectedItem = -1;
        toggleGroup.SelectedIndex = selectedItem;
    }

    public virtual void Select(int index) {
        // Repeated hover events on the same button do nothing, so SetTurret(-1) runs only when the
        // selection actually changes.
        if(selectedItem != index) {
            selectedItem = index;
            toggleGroup.SelectedIndex = selectedItem;
            turretManager.SetTurret(-1);
        }
    }

    /// <summary>
    /// Each handler maps its button number to a zero-based index, so PressButton1 selects 0.
    /// </summary>
    public virtual void PressButton1() {Select(0);}
    public virtual void PressButton2() {Select(1);}
    public virtual void PressButton3() {Select(2);}
    public virtual void PressButton4() {Select(3);}
    public virtual void PressButton5() {Select(4);}
    public virtual void PressButton6() {Select(5);}
    public virtual void PressButton7() {Select(6);}
    public virtual void PressButton8() {Select(7);}
}
