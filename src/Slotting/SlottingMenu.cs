/*
 * Runs the in-game menu for putting people into a turret's four slots and taking them out. Mouse
 * buttons, gamepad input and the auto-fill shortcuts all end in the same refresh: the stat boosts
 * are summed again, the turret's stats and people indicators are updated, and the stat bars are
 * redrawn. Hovering over or selecting an empty slot previews the next civilian's sprite and stats
 * without slotting them. The menu is only shown between ShowSlottingMenu and HideSlottingMenu.
 * Input is ignored in the frame it opens and while the game is paused.
 */
using UnityEngine;
using System.Collections;
using InControl;

[System.Serializable]
public class SlottingMenu : MonoBehaviour {
	/// <summary>
	/// Parallel arrays: slots, slotSprites, slotTexts, slotHighlights and uiButtons share indices,
	/// so button i acts on slot i. The gamepad and auto-fill code assumes at least four entries.
	/// </summary>
	public Slot[] slots;
	public tk2dSprite[] slotSprites;
	public tk2dTextMesh[] slotTexts;
	public GameObject[] slotHighlights;
	public tk2dUIItem[] uiButtons;
	public tk2dUIItem sellButton;
	
	/// <summary>
	/// Set one frame after start, from the parent object. Until then UpdateStatsUI does nothing.
	/// </summary>
	private Turret turret;
	
	public bool showSlottingMenu = false;
	
	public GameObject mainTab;
	
	public tk2dUIProgressBar healthStat;
	public tk2dUIProgressBar damageStat;
	public tk2dUIProgressBar reloadStat;
	public tk2dUIProgressBar rangeStat;
	public tk2dUIProgressBar acidStat;
	public tk2dUIProgressBar fireStat;
	
	/// <summary>
	/// The frame the menu was opened in. Input is only handled in later frames, so the click or
	/// press that opened the menu can't also close it or act on it.
	/// </summary>
	private int showMenuTime;

	/// <summary>
	/// The stat boost of the civilian being previewed on an empty slot, or null when there is no
	/// preview. UpdateStatsUI adds it to the turret's bars.
	/// </summary>
	private PeopleStatBoost boostHighlight;
	/// <summary>
	/// The slot that holds the preview, or -1 for none.
	/// </summary>
	private int lastHoverIndex = -1;
	
	/// <summary>
	/// These fields hold the summed boosts of all slotted people. UpdateStatsBoosts rebuilds them
	/// from zero each time.
	/// </summary>
	public float damage;
	public float reloadRate;
	public float range;
	public float health;
	public float regen;
	public float fireDPS;
	public float fireDuration;
	public float slowAmount;
	public float slowDuration;
	public float armourPiercing;
	public float armourReduction;
	
	public float buildSpeed;
	public float repairSpeed;
	
	public int selectedSlot;
	
	public LayerMask obstacleCheck;
	
	/// <summary>
	/// Waits one frame before fetching the Turret from the parent. Then it draws the bars and
	/// selects slot 0.
	/// </summary>
	public IEnumerator Start () {
		yield return null;
		
		turret = this.transform.parent.GetComponent<Turret>();
		
		UpdateStatsUI();
		
		SetHighlights(0);
	}
	
	/// <summary>
	/// Every subscription here has a matching removal in OnDisable, so re-enabling the menu doesn't
	/// attach the handlers twice. The menu always starts hidden.
	/// </summary>
	public void OnEnable(){
		showSlottingMenu = false;
		mainTab.SetActive(false);
		for (int i=0; i<uiButtons.Length;i++){
            uiButtons[i].OnClickUIItem += Clicked;
            uiButtons[i].OnHoverOverUIItem += HoverOverButton;
            uiButtons[i].OnHoverOutUIItem += HoverOutButton;
		}
		
    	sellButton.OnClickUIItem += SellButtonClicked;
    	sellButton.OnHoverOverUIItem += SellButtonHoverOver;
    	sellButton.OnHoverOutUIItem += SellButtonHoverOut;
	}
	
    public void OnDisable(){
        for (int i=0; i<uiButtons.Length;i++){
            uiButtons[i].OnClickUIItem -= Clicked;
            uiButtons[i].OnHoverOverUIItem -= HoverOverButton;
            uiButtons[i].OnHoverOutUIItem -= HoverOutButton;
        }
        
    	sellButton.OnClickUIItem -= SellButtonClicked;
    	sellButton.OnHoverOverUIItem -= SellButtonHoverOver;
    	sellButton.OnHoverOutUIItem -= SellButtonHoverOut;
    }
    
    /// <summary>
    /// Finds the index of the clicked button and toggles that slot. Clicks on unknown items are
    /// ignored.
    /// </summary>
    public void Clicked(tk2dUIItem clickedUIItem) {
		if (Time.timeScale <= 0) return;
		for (int i=0; i<uiButtons.Length;i++){
            if (clickedUIItem == uiButtons[i]){
                Slot(i);
                break;
            }
        }
    }
    
	/// <summary>
	/// Mouse hover only. In gamepad mode UpdateHighlights drives the preview instead.
	/// </summary>
	public void HoverOverButton(tk2dUIItem hoverOverUIItem) {
		if (Time.timeScale <= 0) return;
		if (InputUtility.gamepadMode) return;
		
		for (int i=0; i<uiButtons.Length;i++){
            if (hoverOverUIItem == uiButtons[i]){
                HoverOver(i);
                break;
            }
        }
	}
	
	public void HoverOutButton(tk2dUIItem hoverOutUIItem) {
		if (Time.timeScale <= 0) return;
		if (InputUtility.gamepadMode) return;
		
		for (int i=0; i<uiButtons.Length;i++){
            if (hoverOutUIItem == uiButtons[i]){
                HoverOut(i);
                break;
            }
        }
	}
	
	public void SellButtonClicked (tk2dUIItem item) {
		if (Time.timeScale <= 0) return;
		Sell();
	}
	
	public void SellButtonHoverOver (tk2dUIItem item) {
	}
	
	public void SellButtonHoverOut (tk2dUIItem item) {
	}
	
	public void InfoButtonClicked (tk2dUIItem item) {
		if (Time.timeScale <= 0) return;
		Info();
	}
	
	public void InfoButtonHoverOver (tk2dUIItem item) {
	}
	
	public void InfoButtonHoverOut (tk2dUIItem item) {
	}
	
	public void Update () {
		// Runs before the pause check, so the cancel button, or construction being disallowed,
		// hides the menu even while paused.
		var device = CurrentXboxUser.GetActiveDevice();
		
		if (device.Action2.WasPressed || !Sequence.allowConstruction) HideSlottingMenu();
		
		if (Time.timeScale == 0) return;
		
		if (InputUtility.disableInput) return;
		
		// A left click outside the UI closes the open menu, but not in the frame it was opened.
		if (Input.GetMouseButtonDown(0) && !GameController.isOverUI && showSlottingMenu && showMenuTime < Time.frameCount){
			HideSlottingMenu();
		}
		
		// Scrolling while a preview is shown calls HoverOver again, so the preview shows whatever
		// civilian is returned as next at that moment.
		if (boostHighlight && lastHoverIndex > -1 && Input.GetAxis("Mouse ScrollWheel") != 0){
			HoverOver(lastHoverIndex);
		}

		if (showSlottingMenu && showMenuTime < Time.frameCount){
			if (device.Action3.WasPressed){
				ToggleInfoBar();
			}
			
			if (device.Action4.WasPressed){
				Sell();
			}
			if (device.DPadUp.WasPressed){
				AutoFillBalanced();
			}
			if (device.DPadLeft.WasPressed){
				AutoFillAcid();
			}
			if (device.DPadRight.WasPressed){
				AutoFillDamage();
			}
			if (device.DPadDown.WasPressed){
				EjectAll();
			}
			
			UpdateHighlights();
		}
		
		
	}
	
	/// <summary>
	/// Fills empty slots among the first four with civilians chosen by Commander.GetBalanced. A
	/// civilian more than 15 units away, or with an obstacle on the line to the turret, flashes the
	/// slot and ends the loop; the refresh below still runs. A missing or inactive civilian returns
	/// at once.
	/// </summary>
	public void AutoFillBalanced () {
		if (Time.timeScale <= 0) return;
		for (int s=0; s<4;s++){
			if (PeopleController.livePeopleInGroup.Count <= 0) break;
			
			if (!slots[s].person){
				GameObject civ = Commander.GetBalanced();
				if (!civ) return;
				if (!civ.activeInHierarchy) return;
				
				int j;
				
				// Make sure we don't double up for some reason
				for (j=0;j<slots.Length; j++){
					if (s == j) continue;
					if (slots[s].person) {
						if (slots[s].person == civ){
							Debug.LogError("Error: Duplicate slotting person");
							return;
						}
					}
				}
				
				// 15 is the same reach limit that Slot uses for single placement.
				if (Vector3.Distance(civ.transform.position, turret.transform.position) > 15){
					StartCoroutine(FlashRed(s, civ));
					break;
				}
				
				if (Physics.Linecast(civ.transform.position, turret.transform.position, obstacleCheck)){
					StartCoroutine(FlashRed(s, civ));
					break;
				}
				
				// The civilian leaves the commander's group before walking into the turret, so
				// later picks can't return them again.
				Commander.RemoveCiv(civ);
				
				slots[s].person = civ;
				
				if (slots[s].person == null) return;
				
				slots[s].statBoost = slots[s].person.GetComponent<PeopleStatBoost>();
				
				slotSprites[s].SetSprite(slots[s].statBoost.sprite);
				slotSprites[s].GetComponent<Renderer>().enabled = true;
				
				slotTexts[s].text = "Remove";
				slotTexts[s].Commit();
				
				slots[s].person.SetActive(true);
				People p = slots[s].person.GetComponent<People>();
				if (p) StartCoroutine(p.EnterTurret(turret.gameObject));
			}
		}
		UpdateStatsBoosts();
		turret.UpdateStatsNow();
		turret.SetPeopleIndicators(NumberOfPeopleSlotted());
		UpdateStatsUI();
	}
	
	/// <summary>
	/// Same flow as AutoFillBalanced, with civilians from Commander.GetAcid.
	/// </summary>
	public void AutoFillAcid () {
		if (Time.timeScale <= 0) return;
		for (int i=0; i<4;i++){
			if (PeopleController.livePeopleInGroup.Count <= 0) break;
			if (!slots[i].person){
				GameObject civ = Commander.GetAcid();
				if (!civ) return;
				if (!civ.activeInHierarchy) return;
				
				int j;
				
				// Make sure we don't double up for some reason
				for (j=0;j<slots.Length; j++){
					if (i == j) continue;
					if (slots[i].person){
						if (slots[i].person == civ){
							Debug.LogError("Error: Duplicate slotting person");
							return;
						}
					}
				}

				if (Vector3.Distance(civ.transform.position, turret.transform.position) > 15){
					StartCoroutine(FlashRed(i, civ));
					break;
				}
				
				if (Physics.Linecast(civ.transform.position, turret.transform.position, obstacleCheck)){
					StartCoroutine(FlashRed(i, civ));
					break;
				}
				
				Commander.RemoveCiv(civ);
				
				slots[i].person = civ;
				
				if (slots[i].person == null) return;
				
				slots[i].statBoost = slots[i].person.GetComponent<PeopleStatBoost>();
				
				slotSprites[i].SetSprite(slots[i].statBoost.sprite);
				slotSprites[i].GetComponent<Renderer>().enabled = true;
				
				slotTexts[i].text = "Remove";
				slotTexts[i].Commit();
				
				slots[i].person.SetActive(true);
				People p = slots[i].person.GetComponent<People>();
				if (p) StartCoroutine(p.EnterTurret(turret.gameObject));
			}
		}
		UpdateStatsBoosts();
		turret.UpdateStatsNow();
		turret.SetPeopleIndicators(NumberOfPeopleSlotted());
		UpdateStatsUI();
	}
	
	/// <summary>
	/// Same flow as AutoFillBalanced, with civilians from Commander.GetDamage.
	/// </summary>
	public void AutoFillDamage () {
		if (Time.timeScale <= 0) return;
		for (int i=0; i<4;i++){
			if (PeopleController.livePeopleInGroup.Count <= 0) break;
			if (!slots[i].person){
				GameObject civ = Commander.GetDamage();
				if (!civ) return;
				if (!civ.activeInHierarchy) return;
				
				int j;
				
				// Make sure we don't double up for some reason
				for (j=0;j<slots.Length; j++){
					if (i == j) continue;
					if (slots[i].person){
						if (slots[i].person == civ){
							Debug.LogError("Error: Duplicate slotting person");
							return;
						}
					}
				}
				
				if (Vector3.Distance(civ.transform.position, turret.transform.position) > 15){
					StartCoroutine(FlashRed(i, civ));
					break;
				}
				
				if (Physics.Linecast(civ.transform.position, turret.transform.position, obstacleCheck)){
					StartCoroutine(FlashRed(i, civ));
					break;
				}
				
				Commander.RemoveCiv(civ);
				
				slots[i].person = civ;
				
				if (slots[i].person == null) return;
				
				slots[i].statBoost = slots[i].person.GetComponent<PeopleStatBoost>();
				
				slotSprites[i].SetSprite(slots[i].statBoost.sprite);
				slotSprites[i].GetComponent<Renderer>().enabled = true;
				
				slotTexts[i].text = "Remove";
				slotTexts[i].Commit();
				
				slots[i].person.SetActive(true);
				People p = slots[i].person.GetComponent<People>();
				if (p) StartCoroutine(p.EnterTurret(turret.gameObject));
			}
		}
		UpdateStatsBoosts();
		turret.UpdateStatsNow();
		turret.SetPeopleIndicators(NumberOfPeopleSlotted());
		UpdateStatsUI();
	}
	
	/// <summary>
	/// Gamepad navigation over a 2x2 grid: slots 0 and 1 on top, 2 and 3 below. Pushing the stick
	/// right from 0 moves to 1; pushing it down from 1 moves to 3. Pushes past an edge are ignored.
	/// Runs every frame while the menu is open.
	/// </summary>
	public void UpdateHighlights () {
		if (!InputUtility.gamepadMode) return;
		var device = CurrentXboxUser.GetActiveDevice();
		
		if (device.LeftStick.WasPressed) Commander.main.SortCivs(true);
		
		if (device.LeftStickX.Value > 0){
			if (selectedSlot == 0) SetHighlights(1);
			else if (selectedSlot == 2) SetHighlights(3);
		}
		else if (device.LeftStickX.Value < 0){
			if (selectedSlot == 1) SetHighlights(0);
			else if (selectedSlot == 3) SetHighlights(2);
		}
		if (device.LeftStickY.Value > 0){
			if (selectedSlot == 2) SetHighlights(0);
			else if (selectedSlot == 3) SetHighlights(1);
		}
		else if (device.LeftStickY.Value < 0){
			if (selectedSlot == 0) SetHighlights(2);
			else if (selectedSlot == 1) SetHighlights(3);
		}
		
		// The preview is cleared and redrawn each frame, so it follows the selected slot.
		if (lastHoverIndex != -1) HoverOut(lastHoverIndex);
		HoverOver(selectedSlot);
		// Action1 or a left click places someone in, or removes them from, the selected slot.
		if (device.Action1.WasPressed || Input.GetMouseButtonDown(0)) Slot(selectedSlot);
		
	}
	
	/// <summary>
	/// Always stores the index. The highlight object is only shown in gamepad mode.
	/// </summary>
	public void SetHighlights (int index) {
		selectedSlot = index;
		for (int i=0; i<4;i++){
			if (index == i && InputUtility.gamepadMode) slotHighlights[i].SetActive(true);
			else slotHighlights[i].SetActive(false);
		}
	}
	
	/// <summary>
	/// Rebuilds the totals from zero and adds every slot that has a boost. Emptied slots then drop
	/// out with no subtraction. Example: boosts of 0.2 and 0.3 damage give damage = 0.5.
	/// </summary>
	public void UpdateStatsBoosts () {
		damage = 0;
		reloadRate = 0;
		range = 0;
		health = 0;
		regen = 0;
		fireDPS = 0;
		fireDuration =0;
		slowAmount = 0;
		slowDuration = 0;
		armourPiercing = 0;
		armourReduction = 0;
		buildSpeed = 0;
		repairSpeed = 0;
		
		for (int i=0; i<slots.Length;i++){
			if (!slots[i].statBoost){
				continue;
			}
			
			damage += slots[i].statBoost.damage;
			reloadRate += slots[i].statBoost.reloadRate;
			range += slots[i].statBoost.range;
			health += slots[i].statBoost.health;
			regen += slots[i].statBoost.regen;
			fireDPS += slots[i].statBoost.fireDPS;
			fireDuration += slots[i].statBoost.fireDuration;
			slowAmount += slots[i].statBoost.slowAmount;
			slowDuration += slots[i].statBoost.slowDuration;
			
			armourPiercing += slots[i].statBoost.armourPiercing;
			armourReduction += slots[i].statBoost.armourReduction;
			buildSpeed += slots[i].statBoost.buildSpeed;
			repairSpeed += slots[i].statBoost.repairSpeed;
		}
	}
	
	public void ToggleSlottingMenu () {
		showSlottingMenu = !showSlottingMenu;
		
		if (showSlottingMenu) ShowSlottingMenu();
		else HideSlottingMenu();
	}

	/// <summary>
	/// showMenuTime is set here so Update skips input in this frame.
	/// </summary>
	public void ShowSlottingMenu () {
		showSlottingMenu = true;
		mainTab.SetActive(true);
	
		Info();
		
		showMenuTime = Time.frameCount;
		turret.ShowRangeIndicator();
		
		Camera.main.BroadcastMessage("ShowAutoFillPrompt");
		
		UpdateStatsUI();
	}
	
	public void HideSlottingMenu () {
		
		showSlottingMenu = false;
		mainTab.SetActive(false);
		
		if (turret) turret.HideRangeIndicator();
		
		Camera.main.BroadcastMessage("HideAutoFillPrompt");
	}
	
	/// <summary>
	/// Each bar is the turret's stat, plus any previewed boost, divided by a fixed scale.
	/// Percentage boosts multiply the base. Example: damage 10 with a 0.5 boost gives (10+5)/20 =
	/// 0.75. Reload is inverted so a faster reload fills more: a reloadTime of 8 with a 0.25 boost
	/// gives 1-(8-2)/16 = 0.625.
	/// </summary>
	public void UpdateStatsUI () {
		
		if (!turret) return;
		
		if (boostHighlight){
			healthStat.Value = (turret.maxHealth + boostHighlight.health)/10.0f;
			damageStat.Value = (turret.damage+turret.damage*boostHighlight.damage)/20.0f;
			reloadStat.Value = 1-(turret.reloadTime-turret.reloadTime*boostHighlight.reloadRate)/16.0f;
			rangeStat.Value = (turret.range+boostHighlight.range*turret.range)/25.0f;
			acidStat.Value = (turret.armourReduction+boostHighlight.armourReduction)/6.0f;
			fireStat.Value = (turret.fireDPS+boostHighlight.fireDPS)/6.0f;
		}
		else {
			healthStat.Value = turret.maxHealth/10.0f;
			damageStat.Value = turret.damage/20.0f;
			reloadStat.Value = 1-turret.reloadTime/16.0f;
			rangeStat.Value = turret.range/25.0f;
			acidStat.Value = turret.armourReduction/6.0f;
			fireStat.Value = turret.fireDPS/6.0f;
		}
		
		if (showSlottingMenu) turret.ShowRangeIndicator();
	}
	
	/// <summary>
	/// Previews only on an empty slot. lastHoverIndex and boostHighlight are set only when a
	/// civilian is available.
	/// </summary>
	public void HoverOver (int i) {
		if (Time.timeScale <= 0) return;
		if (!slots[i].person){
			GameObject nextCiv = Commander.GetNextCivilian();
			if (!nextCiv) return;
			lastHoverIndex = i;
			boostHighlight = nextCiv.GetComponent<PeopleStatBoost>();
			slotSprites[i].SetSprite(boostHighlight.sprite);
			slotSprites[i].GetComponent<Renderer>().enabled = true;
			
			UpdateStatsUI();
		}
	}
	
	/// <summary>
	/// Clears the preview only if the slot is still empty. A filled slot keeps its sprite.
	/// </summary>
	public void HoverOut (int i) {
		if (Time.timeScale <= 0) return;
		if (!slots[i].person) {
			slotSprites[i].GetComponent<Renderer>().enabled = false;
			boostHighlight = null;
			lastHoverIndex = -1;
			UpdateStatsUI();
		}
	}
	
	/// <summary>
	/// Toggles slot i. A filled slot is emptied and its person ejected; an empty slot takes the
	/// next civilian. Every path that changes a slot ends in the shared refresh of boosts, turret
	/// stats, indicators and bars.
	/// </summary>
	public void Slot (int i) {
		if (Time.timeScale <= 0) return;

		People p;

		if (slots[i].person){
			// Removal is refused while the slotted person's object is active in the hierarchy.
			if (slots[i].person.activeInHierarchy) return;
			slots[i].person.SetActive(true);
			p = slots[i].person.GetComponent<People>();
			if (p) p.Eject(true);
			slots[i].person = null;
			slots[i].statBoost = null;
			slotSprites[i].GetComponent<Renderer>().enabled = false;
			slotTexts[i].text = "Add";
			slotTexts[i].Commit();
			
		} else {
			GameObject civ = Commander.GetNextCivilian();
			if (civ == null) return;
			for (int j=0;j<slots.Length; j++){
				if (i == j) continue;
				if (slots[i].person){
					if (slots[i].person == civ){
						Debug.LogError("Error: Duplicate slotting person");
						return;
					}
				}
			}
			
			// Placement fails if the civilian is more than 15 units from the turret, or if
			// obstacleCheck hits something on the line between them. The slot flashes red and
			// nothing changes.
			if (Vector3.Distance(civ.transform.position, turret.transform.position) > 15){
				StartCoroutine(FlashRed(i, civ));
				return;
			}
			if (Physics.Linecast(civ.transform.position, turret.transform.position, obstacleCheck)){
				StartCoroutine(FlashRed(i, civ));
				return;
			}
			slots[i].person = civ;
			Commander.RemoveCiv(civ);
			slots[i].statBoost = slots[i].person.GetComponent<PeopleStatBoost>();
			
			slotSprites[i].SetSprite(slots[i].statBoost.sprite);
			slotSprites[i].GetComponent<Renderer>().enabled = true;
				
			slotTexts[i].text = "Remove";
			slotTexts[i].Commit();
			
			slots[i].person.SetActive(true);
			p = slots[i].person.GetComponent<People>();
			if (p) StartCoroutine(p.EnterTurret(turret.gameObject));
		}
		
		UpdateStatsBoosts();
		turret.UpdateStatsNow();
		turret.SetPeopleIndicators(NumberOfPeopleSlotted());
		
		UpdateStatsUI();
	}
	
	/// <summary>
	/// Counts the slots that hold a person. The result drives the turret's people indicators.
	/// </summary>
	public int NumberOfPeopleSlotted () {
		int people = 0;
		for (int i=0; i<slots.Length;i++){
			if (slots[i].person) people++;
		}
		return people;
		
		
	}
	
	/// <summary>
	/// Points the camera at the civilian who could not be slotted and tints the slot red for 0.1
	/// seconds.
	/// </summary>
	public IEnumerator FlashRed (int i, GameObject civ) {
		Camera.main.SendMessage("FocusOnTarget", civ.transform);
		slotSprites[i].color = Color.red;
		yield return new WaitForSeconds(0.1f);
		slotSprites[i].color = Color.white;
	}
	
	/// <summary>
	/// Like EjectAll, but each ejected person also panics, with this object as the source.
	/// </summary>
	public void Destroyed () {
		for (int i=0; i<slots.Length;i++){
			if (slots[i].person) {
				// The object is activated before People.Eject is called on it.
				slots[i].person.SetActive(true);
				if (slots[i].person != null) {
					People p = slots[i].person.GetComponent<People>();
					if (p) {
						p.Eject(true);
						p.Panic(gameObject);
					}
				}
				slots[i].person = null;
				slots[i].statBoost = null;
				slotSprites[i].GetComponent<Renderer>().enabled = false;
				slotTexts[i].text = "Add";
				slotTexts[i].Commit();
			}
		}
		UpdateStatsBoosts();
		turret.UpdateStatsNow();
		turret.SetPeopleIndicators(NumberOfPeopleSlotted());
		
		UpdateStatsUI();
	}
	
	/// <summary>
	/// Empties every slot, ejecting each person, then runs the shared refresh once at the end.
	/// </summary>
	public void EjectAll () {
		for (int i=0; i<slots.Length;i++){			
			if (slots[i].person != null) {
				slots[i].person.SetActive(true);
				if (slots[i].person != null) {
					People p = slots[i].person.GetComponent<People>();
					if (p) p.Eject(true);
				}
				slots[i].person = null;
				slots[i].statBoost = null;
				slotSprites[i].GetComponent<Renderer>().enabled = false;
				slotTexts[i].text = "Add";
				slotTexts[i].Commit();
			}
		}
		UpdateStatsBoosts();
		turret.UpdateStatsNow();
		turret.SetPeopleIndicators(NumberOfPeopleSlotted());
		
		UpdateStatsUI();
	}
	

	/// <summary>
	/// Occupants are ejected before the turret is sold.
	/// </summary>
	public void Sell () {
		if (Time.timeScale <= 0) return;
		EjectAll();
		turret.Sell();
	}
	
	/// <summary>
	/// Clears only the first slot holding this person and refreshes. Unlike EjectAll, it does not
	/// call People.Eject.
	/// </summary>
	public void EjectPerson (GameObject person) {
		for (int i=0; i<slots.Length;i++){
			if (slots[i].person == person) {
				slots[i].person.SetActive(true);
				slots[i].person = null;
				slots[i].statBoost = null;
				slotSprites[i].GetComponent<Renderer>().enabled = false;
				
				slotTexts[i].text = "Add";
				slotTexts[i].Commit();
				
				UpdateStatsBoosts();
				turret.UpdateStatsNow();
				turret.SetPeopleIndicators(NumberOfPeopleSlotted());
				UpdateStatsUI();
				break;
			}
		}
	}
	
	public void ToggleInfoBar () {
	}
	
	public void Info () {
	}
	
	public void Main () {
	}
}
