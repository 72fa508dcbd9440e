/*
 * Drives one turret button in the lower ring. Awake caches components, looks up the localized
 * name, and reads the unlock state from MyPlayerPrefs; it greys out the button and disables it
 * when locked. Mouse hover goes through QuickMenuBase.HighlightTurret(groupID), so mouse and
 * gamepad share one path back to the group's Highlight. Clicks and gamepad Action1 both end in
 * SelectTurret, which acts only on an unlocked, highlighted item.
 */
using System;
using InControl;
using Boo.Lang.Runtime;
[System.Serializable]
public class QuickMenuItem : UnityEngine.MonoBehaviour
{
    private QuickMenuTurretGroup buildGroup;
    private tk2dUIItem uiItem;
    private tk2dSprite sprite;
    [UnityEngine.HideInInspector]
    public int turretUnlocked;
    /// <summary>
    /// Must match this item's index in its group's turretGraphics, because the group highlights by
    /// comparing that index with the value sent here. id instead indexes TurretManager.turretData.
    /// </summary>
    public int groupID;
    public int id;
    private string turretName;
    public UnityEngine.GameObject selector;
    public tk2dTextMesh shortcutKey;
    public QuickMenuBase quickMenu;
    private TurretManager turretManager;
    private bool highlighted;
    
    public virtual void Awake()
    {
        turretManager = (TurretManager)UnityEngine.GameObject.FindGameObjectWithTag("GameController").GetComponent(typeof(TurretManager));
        // The keyboard shortcut label is shown only outside gamepad mode; Update repeats this
        // check every frame so a mode switch takes effect.
        if (InputUtility.gamepadMode)
        {
            shortcutKey.GetComponent<UnityEngine.Renderer>().enabled = false;
        }
        else
        {
            shortcutKey.GetComponent<UnityEngine.Renderer>().enabled = true;
        }
        HideSelector();
        sprite = (tk2dSprite)GetComponent(typeof(tk2dSprite));
        buildGroup = (QuickMenuTurretGroup)transform.parent.GetComponent(typeof(QuickMenuTurretGroup));
        uiItem = (tk2dUIItem)GetComponent(typeof(tk2dUIItem));
        uiItem.isHoverEnabled = true;
        turretName = Language.GetText("Turret." + TurretManager.turretData[id].name);
        HideSelector();
        // Every turret is unlocked only in the editor and only when TurretManager.unlockAllTurrets
        // is set.
        if (TurretManager.unlockAllTurrets && UnityEngine.Application.isEditor)
        {
            turretUnlocked = 1;
        }
        else
        {
            turretUnlocked = MyPlayerPrefs.GetInt("turretUnlock" + id, -1);
        }
        if (id == 16)
        {
            turretUnlocked = 1;
        }
        if (turretUnlocked == 1)
        {
            sprite.color = UnityEngine.Color.white;
            shortcutKey.text = TurretManager.turretData[id].keyboardShortcut;
            shortcutKey.Commit();
        }
        else
        {
            sprite.color = UnityEngine.Color.black;
            shortcutKey.text = System.String.Empty;
            shortcutKey.Commit();
            // Disabling stops Update, so Action1 never reaches a locked item. Highlight and
            // HideSelector still arrive through SendMessage, which also reaches disabled scripts,
            // so the item can still show "LOCKED".
            enabled = false;
        }
    }
    
    public virtual void Update()
    {
        if (InControl.InputManager.Devices.Count == 0)
        {
            return;
        }
        if (InputUtility.gamepadMode)
        {
            shortcutKey.GetComponent<UnityEngine.Renderer>().enabled = false;
            // Every enabled item sees the same press, but SelectTurret lets through only the one
            // whose selector is showing.
            if (InControl.InputManager.ActiveDevice.Action1.WasPressed)
            {
                SelectTurret();
            }
        }
        else
        {
            shortcutKey.GetComponent<UnityEngine.Renderer>().enabled = true;
        }
    }
    
    public virtual void SetName()
    {
        quickMenu.SetName(turretName, TurretManager.turretData[id].cost);
    }
    
    public virtual void OnEnable()
    {
        // OnDisable removes the same handlers, so re-enabling never stacks duplicate
        // subscriptions.
        uiItem.OnHoverOver += OnHoverOver;
        uiItem.OnDown += OnDown;
    }
    
    public virtual void OnDisable()
    {
        uiItem.OnHoverOver -= OnHoverOver;
        uiItem.OnDown -= OnDown;
    }
    
    public virtual void OnHoverOver()
    {
        if (!InputUtility.gamepadMode)
        {
            // Routing hover through the base menu makes the group hide every other selector, as a
            // gamepad step does.
            quickMenu.HighlightTurret(groupID);
        }
    }
    
    public virtual void OnDown()
    {
        SelectTurret();
    }
    
    public virtual void Highlight()
    {
        ShowSelector();
        if (turretUnlocked == 1)
        {
            quickMenu.SetName(turretName, TurretManager.turretData[id].cost);
        }
        else
        {
            quickMenu.SetName("LOCKED", 0);
        }
    }
    
    public virtual void SelectTurret()
    {
        if (turretUnlocked == 1 && highlighted)
        {
            // Close clears the static open flag first, so QuickMenuBase.Update stops passing -1 to
            // SetTurret and the id set next is kept.
            quickMenu.Close();
            turretManager.SetTurret(id);
        }
    }
    
    public virtual void ShowSelector()
    {
        selector.SetActive(true);
        // highlighted tracks the selector object and is the second gate in SelectTurret.
        highlighted = true;
    }
    
    public virtual void HideSelector()
    {
        selector.SetActive(false);
        highlighted = false;
    }
    
    public virtual void Main()
    {
    }
}
