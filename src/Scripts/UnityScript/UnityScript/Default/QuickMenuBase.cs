/*
 * Runs a gamepad radial build menu that pauses the game, shows a ring of category icons, then a
 * lower ring of turrets for the chosen category. Update toggles the menu with the right bumper or
 * trigger. While the menu is open, each frame refreshes the money readout, fades in the darken
 * overlay and eases the selector toward the selected icon. It then hands input to UpperMenuUpdate
 * (stick picks a category, Action1 enters the lower ring) or LowerMenuUpdate (stick steps through
 * turrets, Action2 backs out). The lower ring is driven by SendMessage through QuickMenuLower and
 * QuickMenuTurretGroup to QuickMenuItem, which calls back SetName and Close.
 */
using System;
using Boo.Lang.Runtime;
[System.Serializable]
public class QuickMenuBase : UnityEngine.MonoBehaviour
{
    public UnityEngine.GameObject quickMenuCam;
    public UnityEngine.GameObject quickMenuMainRing;
    public UnityEngine.GameObject quickMenuLowerRing;
    public UnityEngine.GameObject mainRingSelector;
    public tk2dTextMesh mainText;
    public tk2dTextMesh costText;
    public UnityEngine.Renderer crystalIcon;
    public UnityEngine.GameObject[] categoryIcons;
    public UnityEngine.GameObject[] categoryIconsOn;
    public QuickMenuTurretGroup[] turretCategories;
    public UnityEngine.Renderer darken;
    [System.NonSerializedAttribute]
    public static bool open;
    /// <summary>
    /// -1 means no category. Otherwise it indexes categoryIcons, categoryIconsOn and
    /// turretCategories together, so those arrays must line up one to one.
    /// </summary>
    public int selectedCategory = -1;
    public bool inLowerMenu;
    /// <summary>
    /// Index into the current group's turretGraphics; LowerMenuUpdate wraps it at both ends.
    /// </summary>
    public int selectedTurret;
    public tk2dTextMesh money;
    private QuickMenuTurretGroup quickMenuTurretGroup;
    private TurretManager turretManager;
    
    public virtual void Start()
    {
        // Close hides the camera, main ring, lower ring and money at startup. It also restores
        // timeScale and audio unless the pause menu is showing.
        Close();
        turretManager = (TurretManager)UnityEngine.GameObject.FindGameObjectWithTag("GameController").GetComponent(typeof(TurretManager));
    }
    
    public virtual void Update()
    {
        if (InputUtility.disableInput) { return; }
        if (!Sequence.allowConstruction) { return; }
        if (InControl.InputManager.Devices.Count == 0)
        {
            return;
        }
        InControl.InputDevice currentXboxDevice = CurrentXboxUser.GetActiveDevice();
        // Pause menu or game over forces the quick menu shut so both cannot be up at once; Close
        // then leaves timeScale alone because the pause menu is showing.
        if (GameController.showingPauseMenu || GameController.gameOver)
        {
            if (open)
            {
                Close();
            }
            return;
        }
        if (currentXboxDevice.RightBumper.WasPressed || currentXboxDevice.RightTrigger.WasPressed)
        {
            open = !open;
            if (open)
            {
                Open();
            }
            else
            {
                Close();
            }
        }
        if (open)
        {
            // Passes -1 to SetTurret every frame while open, so no turret stays selected behind
            // the menu until an item closes it.
            turretManager.SetTurret(-1);
            money.text = System.Convert.ToString(GameController.main.resources);
            money.Commit();
            darken.enabled = true;
            // Moves alpha 10% of the remaining gap toward 0.2 per frame, for example 0 → 0.02 →
            // 0.038. This counts frames, not time, so it still animates while Open has timeScale
            // at 0.
            float newAlpha = UnityEngine.Mathf.Lerp(darken.material.color.a, 0.2f, 0.1f);
            UnityEngine.Color newColor = darken.material.color;
            newColor.a = newAlpha;
            darken.material.color = newColor;
            if (selectedCategory < 0)
            {
                // With no category, the selector eases 20% per frame back to the ring centre.
                mainRingSelector.transform.localPosition = UnityEngine.Vector3.Lerp(mainRingSelector.transform.localPosition, new UnityEngine.Vector3(0, 0, -1), 0.2f);
            }
            else
            {
                mainRingSelector.transform.localPosition = UnityEngine.Vector3.Lerp(mainRingSelector.transform.localPosition, categoryIcons[selectedCategory].transform.localPosition, 0.2f);
            }
            if (inLowerMenu)
            {
                LowerMenuUpdate();
            }
            else
            {
                UpperMenuUpdate();
            }
        }
        else
        {
            // Alpha is snapped to 0 while closed, so the next open fades in from zero again.
            darken.enabled = false;
            UnityEngine.Color newColor = darken.material.color;
            newColor.a = 0;
            darken.material.color = newColor;
        }
    }
    
    public virtual void UpperMenuUpdate()
    {
        if (InControl.InputManager.Devices.Count == 0)
        {
            return;
        }
        InControl.InputDevice currentXboxDevice = CurrentXboxUser.GetActiveDevice();
        if (InputUtility.gamepadMode)
        {
            if (currentXboxDevice.LeftStickX.IsPressed || currentXboxDevice.LeftStickY.IsPressed)
            {
                UnityEngine.Vector2 dir = new UnityEngine.Vector2(currentXboxDevice.LeftStickX.Value, currentXboxDevice.LeftStickY.Value);
                // Dead zone: sqrMagnitude 0.8 is a stick deflection of about 0.89, so a half push
                // such as (0.6, 0.6), with sqrMagnitude 0.72, is ignored.
                if (dir.sqrMagnitude < 0.8f)
                {
                    return;
                }
                // Picks the icon whose direction from the ring centre is closest in angle to the
                // stick. Vector2.Angle returns 0–180, so starting at 360 makes the first icon
                // always win its first comparison.
                float minAngle = 360;
                int nearestCategory = selectedCategory;
                for (int i = 0; i < categoryIcons.Length; i++)
                {
                    // The implicit Vector3-to-Vector2 conversion drops z, so only the icon's x/y
                    // layout matters.
                    UnityEngine.Vector2 iconPosition = categoryIcons[i].transform.localPosition;
                    float angle = UnityEngine.Vector2.Angle(dir, iconPosition);
                    if (angle < minAngle)
                    {
                        nearestCategory = i;
                        minAngle = angle;
                    }
                }
                // Only a real change reselects, since SelectCategory rewrites the text and
                // restarts the lower ring's slide-in.
                if (nearestCategory != selectedCategory)
                {
                    SelectCategory(nearestCategory);
                }
            }
            if (currentXboxDevice.Action1.WasPressed)
            {
                // OpenLowerMenu is a coroutine and does nothing when no category is selected.
                StartCoroutine_Auto(OpenLowerMenu());
            }
            if (currentXboxDevice.Action2.WasPressed)
            {
                Close();
            }
        }
    }
    
    public virtual void LowerMenuUpdate()
    {
        if (InControl.InputManager.Devices.Count == 0)
        {
            return;
        }
        InControl.InputDevice currentXboxDevice = CurrentXboxUser.GetActiveDevice();
        if (InputUtility.gamepadMode)
        {
            // WasPressed on the stick axis gives one step per push rather than repeating while
            // held. Right wraps past the end to 0, and left wraps below 0 to the end: with 4
            // graphics, 3 → 0 and 0 → 3.
            if (currentXboxDevice.LeftStickX.WasPressed)
            {
                if (currentXboxDevice.LeftStickX.Value > 0)
                {
                    selectedTurret++;
                    if (selectedTurret > quickMenuTurretGroup.turretGraphics.Length - 1)
                    {
                        selectedTurret = 0;
                    }
                }
                else
                {
                    selectedTurret--;
                    if (selectedTurret < 0)
                    {
                        selectedTurret = quickMenuTurretGroup.turretGraphics.Length - 1;
                    }
                }
                HighlightTurret(selectedTurret);
            }
            if (currentXboxDevice.Action2.WasPressed)
            {
                CloseLower();
            }
        }
    }
    
    public virtual void HighlightTurret(int t)
    {
        // Goes to QuickMenuLower, which forwards it to the active group, where index t gets
        // Highlight and every other sprite gets HideSelector.
        quickMenuLowerRing.SendMessage("HighlightTurret", t);
    }
    
    /// <summary>
    /// Enters turret mode and lights only the selected category's "on" icon. It waits one frame
    /// before highlighting turret 0, so during the frame of the Action1 press no item is
    /// highlighted yet, and QuickMenuItem.SelectTurret, which requires highlighted, ignores that
    /// same press.
    /// </summary>
    public virtual System.Collections.IEnumerator OpenLowerMenu()
    {
        if (selectedCategory >= 0)
        {
            quickMenuTurretGroup = turretCategories[selectedCategory];
            inLowerMenu = true;
            {
                for (int i = 0; i < categoryIcons.Length; i++)
                {
                    if (i == selectedCategory)
                    {
                        categoryIconsOn[i].SetActive(true);
                    }
                    else
                    {
                        categoryIconsOn[i].SetActive(false);
                    }
                }
            }
            yield return null;
            selectedTurret = 0;
            HighlightTurret(selectedTurret);
        }
    }
    
    /// <summary>
    /// Clears turret selectors and every "on" icon and returns to category mode. selectedCategory
    /// is kept, so the selector stays on that icon.
    /// </summary>
    public virtual void CloseLower()
    {
        quickMenuLowerRing.SendMessage("ClearHighlights");
        {
            for (int i = 0; i < categoryIcons.Length; i++)
            {
                categoryIconsOn[i].SetActive(false);
            }
        }
        inLowerMenu = false;
    }
    
    /// <summary>
    /// A negative index clears the label and snaps the selector to centre. Otherwise the label is
    /// the localized "CAT." plus the icon object's name. Cost and crystal are cleared either way,
    /// and Show is sent even for -1, in which case QuickMenuLower fades in only its ring sprite and
    /// shows no group.
    /// </summary>
    public virtual void SelectCategory(int index)
    {
        selectedCategory = index;
        if (selectedCategory < 0)
        {
            mainText.text = System.String.Empty;
            mainRingSelector.transform.localPosition = new UnityEngine.Vector3(0, 0, -1);
        }
        else
        {
            mainText.text = Language.GetText("CAT." + categoryIcons[selectedCategory].name);
            mainText.SendMessage("Resize");
        }
        costText.text = System.String.Empty;
        crystalIcon.enabled = false;
        quickMenuLowerRing.SendMessage("Show", index);
    }
    
    /// <summary>
    /// A positive cost shows the number and crystal icon; 0 or less hides both, which is how
    /// QuickMenuItem shows "LOCKED" with no price.
    /// </summary>
    public virtual void SetName(string text, int cost)
    {
        mainText.text = text;
        mainText.SendMessage("Resize");
        if (cost > 0)
        {
            costText.text = System.Convert.ToString(cost);
            crystalIcon.enabled = true;
        }
        else
        {
            costText.text = System.String.Empty;
            crystalIcon.enabled = false;
        }
        costText.Commit();
    }
    
    /// <summary>
    /// Sets timeScale to 0, which pauses scaled time, and resets to category mode with nothing
    /// selected. It also sends SetTurret -1 to the GameController object so any held turret is
    /// dropped.
    /// </summary>
    public virtual void Open()
    {
        UnityEngine.Time.timeScale = 0;
        open = true;
        quickMenuCam.SetActive(true);
        UnityEngine.Camera.main.SendMessage("SetBlur", true);
        quickMenuMainRing.SetActive(true);
        quickMenuLowerRing.SetActive(true);
        money.gameObject.SetActive(true);
        inLowerMenu = false;
        SelectCategory(-1);
        UnityEngine.GameObject.FindGameObjectWithTag("GameController").SendMessage("SetTurret", -1);
        {
            for (int i = 0; i < categoryIcons.Length; i++)
            {
                categoryIconsOn[i].SetActive(false);
            }
        }
        AudioManager.SetPausedAudioMix(true);
    }
    
    /// <summary>
    /// timeScale and audio are restored only when the pause menu is not up, so closing under the
    /// pause menu leaves the game paused. Close does not reset inLowerMenu or the "on" icons; Open
    /// does that on the next open.
    /// </summary>
    public virtual void Close()
    {
        if (!GameController.showingPauseMenu)
        {
            UnityEngine.Time.timeScale = 1;
            AudioManager.SetPausedAudioMix(false);
        }
        open = false;
        quickMenuCam.SetActive(false);
        UnityEngine.Camera.main.SendMessage("SetBlur", false);
        quickMenuMainRing.SetActive(false);
        // The lower ring object stays active and hides itself, which stops its slide-in and
        // deactivates its groups.
        quickMenuLowerRing.SendMessage("Hide");
        money.gameObject.SetActive(false);
    }
    
    public virtual void Main()
    {
    }
}
