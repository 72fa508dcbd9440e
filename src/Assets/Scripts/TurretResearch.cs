/*
 * Runs one turret slot on a research screen. It reads the turret's saved unlock state and its four
 * upgrade states from MyPlayerPrefs, where -1 means locked, 0 means buyable and 1 means bought. It
 * shows the matching sprites, labels and new-markers, and spends science points when the turret or
 * a grey upgrade icon is pressed. Awake translates texts, caches the ResearchScreen on the main
 * camera and records the grey icon sprite names. OnEnable hooks the nine buttons and redraws
 * through UpdateIcons, and OnDisable unhooks them. Purchase writes the new state and balance and
 * then calls UpdateIcons, so the cached fields match storage again.
 */
using UnityEngine;

[System.Serializable]
public class TurretResearch : MonoBehaviour
{
	
	/// <summary>
	/// Builds every MyPlayerPrefs key and indexes researchScreen.turretData; for example id 3 reads
	/// "turretUnlock3" and "turret3Upgrade2".
	/// </summary>
	public int id;
	/// <summary>
	/// Cached copy of the saved unlock state, refreshed only by UpdateIcons; Update and HoverOver
	/// read this copy, not storage.
	/// </summary>
	private int turretUnlocked;
	public string turretName;
	public tk2dTextMesh turretLockedLabel;
	/// <summary>
	/// Price in science points for the turret unlock; it is public, so the inspector value replaces
	/// the 250 default.
	/// </summary>
	public int turretCost = 250;
	public tk2dTextMesh nameLabel;
	public tk2dUIItem turretSprite;
	public tk2dSprite boxSprite;
	
	/// <summary>
	/// Cached upgrade states, using the same -1/0/1 encoding as turretUnlocked, and refreshed only
	/// by UpdateIcons.
	/// </summary>
	private int upgrade1;
	private int upgrade2;
	private int upgrade3;
	private int upgrade4;
	/// <summary>
	/// Gold icons are shown once an upgrade is bought, and pressing one does nothing.
	/// </summary>
	public tk2dUIItem upgradeIconGold1;
	public tk2dUIItem upgradeIconGold2;
	public tk2dUIItem upgradeIconGold3;
	public tk2dUIItem upgradeIconGold4;
	/// <summary>
	/// Grey icons are shown while an upgrade is locked or buyable, and pressing one calls Purchase.
	/// </summary>
	public tk2dUIItem upgradeIconGrey1;
	public tk2dUIItem upgradeIconGrey2;
	public tk2dUIItem upgradeIconGrey3;
	public tk2dUIItem upgradeIconGrey4;
	
	/// <summary>
	/// Upgrade prices are private, so the inspector cannot change them; they rise 100, 200, 300,
	/// 400 from the first to the fourth.
	/// </summary>
	private int upgradeCost1 = 100;
	private int upgradeCost2 = 200;
	private int upgradeCost3 = 300;
	private int upgradeCost4 = 400;
	public tk2dTextMesh costText1;
	public tk2dTextMesh costText2;
	public tk2dTextMesh costText3;
	public tk2dTextMesh costText4;
	
	/// <summary>
	/// These fields hold localization keys set in the inspector, and Awake overwrites them in place
	/// with the translated text.
	/// </summary>
	public string defaultText;
	public string upgradeText1;
	public string upgradeText2;
	public string upgradeText3;
	public string upgradeText4;
	
	/// <summary>
	/// Texts naming the level that unlocks the turret or an upgrade; they are built once in Awake
	/// and shown on hover while the item is still -1.
	/// </summary>
	private string unlockText;
	private string upgrade1UnlockText;
	private string upgrade2UnlockText;	
	private string upgrade3UnlockText;
	private string upgrade4UnlockText;
	
	public tk2dTextMesh descriptionText;
	public GameObject buyButton; //connected to both lock and grid sprite
	/// <summary>
	/// Marker shown only while the turret is buyable and affordable.
	/// </summary>
	public GameObject newIcon;
	public GameObject upgradeNewIcon1;
	public GameObject upgradeNewIcon2;
	public GameObject upgradeNewIcon3;
	public GameObject upgradeNewIcon4;
	
	/// <summary>
	/// Cached in Awake from the main camera; it supplies the per-id unlock levels.
	/// </summary>
	private ResearchScreen researchScreen;
	/// <summary>
	/// Starting sprite names of the grey icons, captured before UpdateIcons replaces them with
	/// "upgrade_locked", so a buyable upgrade can get its own icon back.
	/// </summary>
	private string upgradeIconString1;
	private string upgradeIconString2;
	private string upgradeIconString3;
	private string upgradeIconString4;
	
	/// <summary>
	/// Limits the "ShowNew" message to one send per component lifetime; nothing resets it.
	/// </summary>
	private bool hasSentMessage = false;
	/// <summary>
	/// Toggled by Highlight and Unhighlight.
	/// </summary>
	public GameObject highlight;
	
	public void Awake()
	{
		// Each call feeds the inspector key in and stores the translated result back into the same
		// field.
		defaultText = Language.GetText(defaultText);
		upgradeText1 = Language.GetText(upgradeText1);
		upgradeText2 = Language.GetText(upgradeText2);
		upgradeText3 = Language.GetText(upgradeText3);
		upgradeText4 = Language.GetText(upgradeText4);		
		
		// Needs a ResearchScreen on the main camera and a turretData entry at index id.
		researchScreen = (ResearchScreen)Camera.main.gameObject.GetComponent(typeof(ResearchScreen));
		// Replace strips the word "Level" from the stored level name, so "Level12" becomes "12",
		// which is appended to the translated "Map.Level" text.
		unlockText = Language.GetText("Map.Level") + researchScreen.turretData[id].unlockLevel.Replace("Level", "");
		upgrade1UnlockText = Language.GetText("Map.Level") + researchScreen.turretData[id].upgrade1Unlock.Replace("Level", "");
		upgrade2UnlockText = Language.GetText("Map.Level") + researchScreen.turretData[id].upgrade2Unlock.Replace("Level", "");		
		upgrade3UnlockText = Language.GetText("Map.Level") + researchScreen.turretData[id].upgrade3Unlock.Replace("Level", "");
		// The fourth upgrade has no unlock level in turretData, so it gets one fixed translated
		// message.
		upgrade4UnlockText = Language.GetText("Lab.Upgrade4Locked");
		
		// Unity runs Awake before OnEnable, so these names are read before UpdateIcons first swaps
		// any sprite.
		upgradeIconString1 = ((tk2dSprite)upgradeIconGrey1.GetComponent(typeof(tk2dSprite))).CurrentSprite.name;
		upgradeIconString2 = ((tk2dSprite)upgradeIconGrey2.GetComponent(typeof(tk2dSprite))).CurrentSprite.name;
		upgradeIconString3 = ((tk2dSprite)upgradeIconGrey3.GetComponent(typeof(tk2dSprite))).CurrentSprite.name;
		upgradeIconString4 = ((tk2dSprite)upgradeIconGrey4.GetComponent(typeof(tk2dSprite))).CurrentSprite.name;
	}
	
	public void OnEnable()
	{
		// Subscriptions made here are removed in OnDisable, so disabling and re-enabling the
		// object does not stack duplicate handlers.
		RegButtons(turretSprite, true);
		
		RegButtons(upgradeIconGold1, true);
		RegButtons(upgradeIconGold2, true);
		RegButtons(upgradeIconGold3, true);
		RegButtons(upgradeIconGold4, true);
		
		RegButtons(upgradeIconGrey1, true);
		RegButtons(upgradeIconGrey2, true);
		RegButtons(upgradeIconGrey3, true);
		RegButtons(upgradeIconGrey4, true);
		
		// Reloads the saved states each time the object becomes active, for example after
		// purchases made elsewhere.
		UpdateIcons();
	}
	
	public void OnDisable()
	{
		RegButtons(turretSprite, false);
		
		RegButtons(upgradeIconGold1, false);
		RegButtons(upgradeIconGold2, false);
		RegButtons(upgradeIconGold3, false);
		RegButtons(upgradeIconGold4, false);
		
		RegButtons(upgradeIconGrey1, false);
		RegButtons(upgradeIconGrey2, false);
		RegButtons(upgradeIconGrey3, false);
		RegButtons(upgradeIconGrey4, false);
	}
	
	public void Update()
	{
		// Runs every frame. The balance is read fresh each time, but the unlock and upgrade states
		// come from the cached fields.
		int sciencePoints = MyPlayerPrefs.GetInt("sciencePoints", 0);
		
		// A buyable turret gets the custom orange colour when affordable and red when not; for
		// example 200 points against a cost of 250 gives red.
		if(turretUnlocked == 0)
		{
			if(sciencePoints >= turretCost)
				turretLockedLabel.color = new Color(1.0f, 161.0f/255.0f, 8.0f/255.0f, 1.0f);
					else
				turretLockedLabel.color = Color.red;
		}
		else if(turretUnlocked == 1)
		{
			// Once the turret is bought its label is blank, so the colour set here has no visible
			// effect.
			turretLockedLabel.color = new Color(1.0f, 161.0f/255.0f, 8.0f/255.0f, 1.0f);

			// Each upgrade cost turns red only while that upgrade is 0 and the balance is below
			// its price. Locked and bought upgrades keep the orange colour.
			if(upgrade1 == 0)
			{
				if(sciencePoints >= upgradeCost1)
					costText1.color = new Color(1.0f, 161.0f/255.0f, 8.0f/255.0f, 1.0f);
						else
					costText1.color = Color.red;
			}
			else
			{
				costText1.color = new Color(1.0f, 161.0f/255.0f, 8.0f/255.0f, 1.0f);
			}
		
			if(upgrade2 == 0)
			{
				if(sciencePoints >= upgradeCost2)
					costText2.color = new Color(1.0f, 161.0f/255.0f, 8.0f/255.0f, 1.0f);
						else
					costText2.color = Color.red;
			}
			else
			{
				costText2.color = new Color(1.0f, 161.0f/255.0f, 8.0f/255.0f, 1.0f);
			}
			
			if(upgrade3 == 0)
			{
				if(sciencePoints >= upgradeCost3)
					costText3.color = new Color(1.0f, 161.0f/255.0f, 8.0f/255.0f, 1.0f);
						else
					costText3.color = Color.red;
			}
			else
			{
				costText3.color = new Color(1.0f, 161.0f/255.0f, 8.0f/255.0f, 1.0f);
			}			
			
			// The fourth cost can turn red only after the first three are bought; for example
			// states 1,1,1,0 with 350 points show red because 350 < 400.
			if(upgrade4 == 0 && upgrade3 == 1 && upgrade2 == 1 && upgrade1 == 1)
			{
				if(sciencePoints >= upgradeCost4)
					costText4.color = new Color(1.0f, 161.0f/255.0f, 8.0f/255.0f, 1.0f);
						else
					costText4.color = Color.red;
			}
			else
			{
				costText4.color = new Color(1.0f, 161.0f/255.0f, 8.0f/255.0f, 1.0f);
			}		
		}
		else
		{
			// Any other cached value, including -1, falls here.
			turretLockedLabel.color = new Color(1.0f, 161.0f/255.0f, 8.0f/255.0f, 1.0f);
		}
	}
	
	/// <summary>
	/// Adds or removes the same three handlers, so the add and remove calls must be paired for each
	/// item.
	/// </summary>
	public void RegButtons(tk2dUIItem uiItem, bool add)
	{
		if(add)
		{
			uiItem.OnHoverOverUIItem += this.HoverOver;
			uiItem.OnHoverOutUIItem += this.HoverOut;
			uiItem.OnDownUIItem += this.ButtonDown;
		}
		else
		{
			uiItem.OnHoverOverUIItem -= this.HoverOver;	
			uiItem.OnHoverOutUIItem -= this.HoverOut;
			uiItem.OnDownUIItem -= this.ButtonDown;
		}
	}
	
	public void UpdateIcons()
	{
		int sciencePoints = MyPlayerPrefs.GetInt("sciencePoints");
		
		// A missing key gives -1, so a fresh save shows the turret and every upgrade as locked.
		turretUnlocked = MyPlayerPrefs.GetInt("turretUnlock" + id, -1);
		upgrade1 = MyPlayerPrefs.GetInt("turret" + id + "Upgrade1", -1);
		upgrade2 = MyPlayerPrefs.GetInt("turret" + id + "Upgrade2", -1);
		upgrade3 = MyPlayerPrefs.GetInt("turret" + id + "Upgrade3", -1);
		upgrade4 = MyPlayerPrefs.GetInt("turret" + id + "Upgrade4", -1);
		
		// In the editor with cheat mode on, locked states become buyable in the cached fields
		// only; nothing is saved here.
		if(Application.isEditor && CheatMode.GetCheatMode())
		{
			if(turretUnlocked == -1) turretUnlocked = 0;
			if(upgrade1 == -1) upgrade1 = 0;
			if(upgrade2 == -1) upgrade2 = 0;
			if(upgrade3 == -1) upgrade3 = 0;
			if(upgrade4 == -1) upgrade4 = 0;
		}
		
		//INFO: This is backup - since the 'locked' state of the turret is saved on a separate PlayerPrefs, the upgrades should be unlocked too on update
		if(upgrade4 == -1 && upgrade1 == 1 && upgrade2 == 1 && upgrade3 == 1)
		{
			upgrade4 = 0;
			// The repair is written back to storage, so later loads start from 0 instead of
			// repeating this check.
			MyPlayerPrefs.SetInt("turret" + id + "Upgrade4", 0);
		}
				
		//INFO: Check the unlocked state of the turret
		if(turretUnlocked < 0) //locked by default
		{
			// Only the renderer is hidden. The button stays hooked, and a press reaches
			// Purchase(-1), which refuses because the saved state is not 0.
			turretSprite.gameObject.GetComponent<Renderer>().enabled = false; //hide the button
			
			boxSprite.SetSprite("upgrade_box_locked");
			turretLockedLabel.text = unlockText;
			turretLockedLabel.Commit();
			
			nameLabel.text = "------";
			nameLabel.Commit();
			
			buyButton.SetActive(false); //only for locked turret state, cost label is disabled, all upgrades are disabled too means locked is hidden and cost isn't
			newIcon.SetActive(false);
			
			// Sent on every redraw while the turret is locked. DontRequireReceiver lets it pass
			// silently when no parent handles it.
			SendMessageUpwards("TurretLocked", SendMessageOptions.DontRequireReceiver);
		}
		else if(turretUnlocked == 0) //unlockable now
		{
			//INFO: Enable turret sprite only when turret can be unlocked sp it will be darker
			((tk2dSprite)turretSprite.GetComponent(typeof(tk2dSprite))).color = Color.black;
			// In this state the sprite is visible but tinted black.
			turretSprite.gameObject.GetComponent<Renderer>().enabled = true; //show button
			
			boxSprite.SetSprite("upgrade_box_grid");
			// For example, a cost of 250 shows as "250 sp".
			turretLockedLabel.text = turretCost + " sp";
			turretLockedLabel.Commit();
			
			nameLabel.text = Language.GetText(turretName);
			nameLabel.Commit();
			
			buyButton.SetActive(true);
			
			// The new marker appears only when the balance covers the unlock price.
			if(sciencePoints >= turretCost) //if turret can be purchased (unlocked)
			{
				newIcon.SetActive(true);
				
				// Only the first affordable item found, whether the turret or an upgrade, sends
				// ShowNew; later ones just show their own marker.
				if(!hasSentMessage) SendMessageUpwards("ShowNew");
				hasSentMessage = true;
			}
			else //if can't, then hide the new
			{
				newIcon.SetActive(false);
			}
		}
		else //unlocked
		{
			((tk2dSprite)turretSprite.GetComponent(typeof(tk2dSprite))).color = Color.white;
			turretSprite.gameObject.GetComponent<Renderer>().enabled = true;
			
			boxSprite.SetSprite("upgrade_box_grid");
			turretLockedLabel.text = string.Empty;
			turretLockedLabel.Commit();
			
			nameLabel.text = Language.GetText(turretName);
			nameLabel.Commit();
			
			buyButton.SetActive(false);
			newIcon.SetActive(false);
		}
		
				
		// Upgrade panels are filled only for a bought turret. A stored value above 1 or below -1
		// matches none of the three branches, so the icons keep whatever they showed before.
		if(turretUnlocked == 1)
		{
			//INFO: Check the unlocked state of the upgrades 
			if(upgrade1 < 0) //locked by default and can't be unlocked yet
			{
				// Panel 1 rule, repeated for panels 2 to 4: below 0 shows the locked grey icon, 0
				// shows the grey icon with its price, and anything else shows the gold icon.
				upgradeIconGold1.gameObject.SetActive(false);
				
				upgradeIconGrey1.gameObject.SetActive(true);
				((tk2dSprite)upgradeIconGrey1.GetComponent(typeof(tk2dSprite))).SetSprite("upgrade_locked");
				
				costText1.text = Language.GetText("Map.Locked");
				
				upgradeNewIcon1.SetActive(false);
			}
			else if(upgrade1 == 0) //unlocked
			{
				upgradeIconGold1.gameObject.SetActive(false);
				
				upgradeIconGrey1.gameObject.SetActive(true);
				((tk2dSprite)upgradeIconGrey1.GetComponent(typeof(tk2dSprite))).SetSprite(upgradeIconString1);
						
				// For example, upgrade 1 shows "100sp".
				costText1.text = upgradeCost1 + "sp";
				
				if(sciencePoints >= upgradeCost1) //if upgrade can be purchased, then show new icon
				{
					upgradeNewIcon1.SetActive(true);
					
					// Shares the single ShowNew flag with the turret and the other upgrades.
					if(!hasSentMessage) SendMessageUpwards("ShowNew");
					hasSentMessage = true;
				}
				else //if can't, then hide the new
				{
					upgradeNewIcon1.SetActive(false);
				}
			}
			else //bought
			{
				upgradeIconGold1.gameObject.SetActive(true);
				upgradeIconGrey1.gameObject.SetActive(false);
				
				// A bought upgrade hides its grey icon, so it can no longer be pressed to buy.
				costText1.text = Language.GetText("Lab.Bought");
				
				upgradeNewIcon1.SetActive(false);
			}

			
			if(upgrade2 < 0) //locked by default and can't be unlocked yet
			{
				upgradeIconGold2.gameObject.SetActive(false);
				
				upgradeIconGrey2.gameObject.SetActive(true);
				((tk2dSprite)upgradeIconGrey2.GetComponent(typeof(tk2dSprite))).SetSprite("upgrade_locked");
				
				costText2.text = Language.GetText("Map.Locked");
				
				upgradeNewIcon2.SetActive(false);
			}
			else if(upgrade2 == 0) //unlocked
			{
				upgradeIconGold2.gameObject.SetActive(false);
				
				upgradeIconGrey2.gameObject.SetActive(true);
				((tk2dSprite)upgradeIconGrey2.GetComponent(typeof(tk2dSprite))).SetSprite(upgradeIconString2);
						
				costText2.text = upgradeCost2 + "sp";
				
				if(sciencePoints >= upgradeCost2) //if upgrade can be purchased, then show new icon
				{
					upgradeNewIcon2.SetActive(true);
					
					if(!hasSentMessage) SendMessageUpwards("ShowNew");
					hasSentMessage = true;
				}
				else //if can't, then hide the new
				{
					upgradeNewIcon2.SetActive(false);
				}
			}
			else //bought
			{
				upgradeIconGold2.gameObject.SetActive(true);
				upgradeIconGrey2.gameObject.SetActive(false);
				
				costText2.text = Language.GetText("Lab.Bought");
				
				upgradeNewIcon2.SetActive(false);
			}
			
			
			if(upgrade3 < 0) //locked by default and can't be unlocked yet
			{
				upgradeIconGold3.gameObject.SetActive(false);
				
				upgradeIconGrey3.gameObject.SetActive(true);
				((tk2dSprite)upgradeIconGrey3.GetComponent(typeof(tk2dSprite))).SetSprite("upgrade_locked");
				
				costText3.text = Language.GetText("Map.Locked");
				
				upgradeNewIcon3.SetActive(false);
			}
			else if(upgrade3 == 0) //unlocked
			{
				upgradeIconGold3.gameObject.SetActive(false);
				
				upgradeIconGrey3.gameObject.SetActive(true);
				((tk2dSprite)upgradeIconGrey3.GetComponent(typeof(tk2dSprite))).SetSprite(upgradeIconString3);
						
				costText3.text = upgradeCost3 + "sp";
				
				if(sciencePoints >= upgradeCost3) //if upgrade can be purchased, then show new icon
				{
					upgradeNewIcon3.SetActive(true);
					
					if(!hasSentMessage) SendMessageUpwards("ShowNew");
					hasSentMessage = true;
				}
				else //if can't, then hide the new
				{
					upgradeNewIcon3.SetActive(false);
				}
			}
			else //bought
			{
				upgradeIconGold3.gameObject.SetActive(true);
				upgradeIconGrey3.gameObject.SetActive(false);
				
				costText3.text = Language.GetText("Lab.Bought");
				
				upgradeNewIcon3.SetActive(false);
			}
			
			
			if(upgrade4 < 0) //locked by default and can't be unlocked yet
			{
				upgradeIconGold4.gameObject.SetActive(false);
				
				upgradeIconGrey4.gameObject.SetActive(true);
				((tk2dSprite)upgradeIconGrey4.GetComponent(typeof(tk2dSprite))).SetSprite("upgrade_locked");
				
				costText4.text = Language.GetText("Map.Locked");
				
				upgradeNewIcon4.SetActive(false);
			}
			else if(upgrade4 == 0) //unlocked
			{
				upgradeIconGold4.gameObject.SetActive(false);
				
				upgradeIconGrey4.gameObject.SetActive(true);
				((tk2dSprite)upgradeIconGrey4.GetComponent(typeof(tk2dSprite))).SetSprite(upgradeIconString4);
						
				costText4.text = upgradeCost4 + "sp";
				
				if(sciencePoints >= upgradeCost4) //if upgrade can be purchased, then show new icon
				{
					upgradeNewIcon4.SetActive(true);
					
					if(!hasSentMessage) SendMessageUpwards("ShowNew");
					hasSentMessage = true;
				}
				else //if can't, then hide the new
				{
					upgradeNewIcon4.SetActive(false);
				}
			}
			else //bought
			{
				upgradeIconGold4.gameObject.SetActive(true);
				upgradeIconGrey4.gameObject.SetActive(false);
				
				costText4.text = Language.GetText("Lab.Bought");
				
				upgradeNewIcon4.SetActive(false);
			}
		}
		else if(turretUnlocked == 0) //if not unlocked, nobody should buy the upgrades (all disabled)
		{
			upgradeNewIcon1.SetActive(false);
			upgradeNewIcon2.SetActive(false);
			upgradeNewIcon3.SetActive(false);
			upgradeNewIcon4.SetActive(false);
			
			upgradeIconGold1.gameObject.SetActive(false); 
			upgradeIconGrey1.gameObject.SetActive(true);
			((tk2dSprite)upgradeIconGrey1.GetComponent(typeof(tk2dSprite))).SetSprite("upgrade_locked");
			
			upgradeIconGold2.gameObject.SetActive(false); 
			upgradeIconGrey2.gameObject.SetActive(true);
			((tk2dSprite)upgradeIconGrey2.GetComponent(typeof(tk2dSprite))).SetSprite("upgrade_locked");
			
			upgradeIconGold3.gameObject.SetActive(false); 
			upgradeIconGrey3.gameObject.SetActive(true);
			((tk2dSprite)upgradeIconGrey3.GetComponent(typeof(tk2dSprite))).SetSprite("upgrade_locked");
			
			upgradeIconGold4.gameObject.SetActive(false); 
			upgradeIconGrey4.gameObject.SetActive(true);
			((tk2dSprite)upgradeIconGrey4.GetComponent(typeof(tk2dSprite))).SetSprite("upgrade_locked");
			
			costText1.text = string.Empty;			
			costText2.text = string.Empty;			
			costText3.text = string.Empty;			
			costText4.text = string.Empty;		
		}
		else if(turretUnlocked == -1)
		{
			upgradeNewIcon1.SetActive(false);
			upgradeNewIcon2.SetActive(false);
			upgradeNewIcon3.SetActive(false);
			upgradeNewIcon4.SetActive(false);
			
			upgradeIconGold1.gameObject.SetActive(false); 
			upgradeIconGrey1.gameObject.SetActive(true);
			((tk2dSprite)upgradeIconGrey1.GetComponent(typeof(tk2dSprite))).SetSprite("upgrade_locked");
			
			upgradeIconGold2.gameObject.SetActive(false); 
			upgradeIconGrey2.gameObject.SetActive(true);
			((tk2dSprite)upgradeIconGrey2.GetComponent(typeof(tk2dSprite))).SetSprite("upgrade_locked");
			
			upgradeIconGold3.gameObject.SetActive(false); 
			upgradeIconGrey3.gameObject.SetActive(true);
			((tk2dSprite)upgradeIconGrey3.GetComponent(typeof(tk2dSprite))).SetSprite("upgrade_locked");
			
			upgradeIconGold4.gameObject.SetActive(false); 
			upgradeIconGrey4.gameObject.SetActive(true);
			((tk2dSprite)upgradeIconGrey4.GetComponent(typeof(tk2dSprite))).SetSprite("upgrade_locked");

			costText1.text = string.Empty;			
			costText2.text = string.Empty;
			costText3.text = string.Empty;
			costText4.text = string.Empty;
		}
		
		// Committed once here, so every branch above only needs to set the text.
		costText1.Commit();
		costText2.Commit();
		costText3.Commit();
		costText4.Commit();
	}
	
	/// <summary>
	/// An index of -1 buys the turret, and 0 to 3 buy upgrades 1 to 4. A purchase happens only when
	/// the item is buyable and the balance covers its price.
	/// </summary>
	public void Purchase(int index)
	{
		int sciencePoints = MyPlayerPrefs.GetInt("sciencePoints", 0);
		switch(index)
		{
			case -1:
				// The turret check reads the saved state. So in editor cheat mode, a turret cached
				// as 0 but saved as -1 still refuses to sell.
				if(MyPlayerPrefs.GetInt("turretUnlock" + id, -1) == 0 && sciencePoints >= turretCost)
				{
					MyPlayerPrefs.SetInt("turretUnlock" + id, 1);
					// Subtracts and saves the balance; for example 300 points minus a cost of 250
					// leaves 50.
					sciencePoints -= turretCost;
					MyPlayerPrefs.SetInt("sciencePoints", sciencePoints);
					
					// Plays the purchase effect at the turret's position; upgrade purchases use
					// their grey icon's position.
					ResearchScreen rs = Camera.main.GetComponent<ResearchScreen>();
					rs.PurchaseEffect(transform.position);
				}
				break;
			
			case 0:
				// Upgrade checks use the cached states from the last UpdateIcons, so cheat-mode
				// zeros allow these purchases.
				if(upgrade1 == 0 && sciencePoints >= upgradeCost1)
				{
					MyPlayerPrefs.SetInt("turret" + id + "Upgrade1", 1);
					sciencePoints -= upgradeCost1;
					MyPlayerPrefs.SetInt("sciencePoints", sciencePoints);
					
					ResearchScreen rs = Camera.main.GetComponent<ResearchScreen>();
					rs.PurchaseEffect(upgradeIconGrey1.transform.position);
				}
				break;
			
			case 1:
				if(upgrade2 == 0 && sciencePoints >= upgradeCost2)
				{
					MyPlayerPrefs.SetInt("turret" + id + "Upgrade2", 1);
					sciencePoints -= upgradeCost2;
					MyPlayerPrefs.SetInt("sciencePoints", sciencePoints);
					
					ResearchScreen rs = Camera.main.GetComponent<ResearchScreen>();
					rs.PurchaseEffect(upgradeIconGrey2.transform.position);
				}
				break;
			
			case 2:
				if(upgrade3 == 0 && sciencePoints >= upgradeCost3)
				{
					MyPlayerPrefs.SetInt("turret" + id + "Upgrade3", 1);
					sciencePoints -= upgradeCost3;
					MyPlayerPrefs.SetInt("sciencePoints", sciencePoints);
					
					ResearchScreen rs = Camera.main.GetComponent<ResearchScreen>();
					rs.PurchaseEffect(upgradeIconGrey3.transform.position);
				}
				break;
				
			case 3:
				if(upgrade4 == 0 && sciencePoints >= upgradeCost4)
				{
					MyPlayerPrefs.SetInt("turret" + id + "Upgrade4", 1);
					sciencePoints -= upgradeCost4;
					MyPlayerPrefs.SetInt("sciencePoints", sciencePoints);
					
					ResearchScreen rs = Camera.main.GetComponent<ResearchScreen>();
					rs.PurchaseEffect(upgradeIconGrey4.transform.position);
				}
				break;
				
			// Any other index buys nothing, but the redraw below still runs.
			default:
				break;
		}
		
		// Runs after every call, whether or not a purchase happened, so the cached states and
		// visuals are reloaded from storage.
		UpdateIcons();
	}
	
	/// <summary>
	/// Picks the description from the item under the pointer. Gold icons always show the upgrade
	/// text, while grey ones show the unlock-level text while the upgrade is -1.
	/// </summary>
	public void HoverOver(tk2dUIItem uiItem)
	{
		if(uiItem == turretSprite)
		{
			// A buyable turret (0) already shows its description, not the unlock level.
			if(turretUnlocked == -1)
				descriptionText.text = unlockText;
					else
				descriptionText.text = defaultText;
		}
		else if(uiItem == upgradeIconGold1)
		{
			descriptionText.text = upgradeText1;
		}
			else if(uiItem == upgradeIconGrey1)
		{
			if(upgrade1 == -1)
			{
				descriptionText.text = upgrade1UnlockText;
			}
				else
			{
				descriptionText.text = upgradeText1;
			}
		}
		
		else if(uiItem == upgradeIconGold2)
		{
			descriptionText.text = upgradeText2;
		}
			else if(uiItem == upgradeIconGrey2)
		{
			if(upgrade2 == -1)
			{
				descriptionText.text = upgrade2UnlockText;
			}
				else
			{
				descriptionText.text = upgradeText2;
			}
		}
		
		else if(uiItem == upgradeIconGold3)
		{
			descriptionText.text = upgradeText3;
		}
			else if(uiItem == upgradeIconGrey3)
		{
			if(upgrade3 == -1)
			{
				descriptionText.text = upgrade3UnlockText;
			}
				else
			{
				descriptionText.text = upgradeText3;
			}
		}
		
		else if(uiItem == upgradeIconGold4)
		{
			descriptionText.text = upgradeText4;
		}
			else if(uiItem == upgradeIconGrey4)
		{
			if(upgrade4 == -1)
			{
				descriptionText.text = upgrade4UnlockText;
			}
				else
			{
				descriptionText.text = upgradeText4;
			}
		}
		
		
		
		// Resets only the x position to 0, keeping y and z.
		descriptionText.transform.localPosition = new Vector3(0, descriptionText.transform.localPosition.y, descriptionText.transform.localPosition.z);
		descriptionText.Commit();
	}
		
	/// <summary>
	/// Every branch is empty, so leaving an item changes nothing and the description stays until
	/// the next hover or Highlight.
	/// </summary>
	public void HoverOut(tk2dUIItem uiItem)
	{
		if(uiItem == turretSprite) 
		{
		
		}
		else if(uiItem == upgradeIconGold1 || uiItem == upgradeIconGrey1)
		{

		}
		else if(uiItem == upgradeIconGold2 || uiItem == upgradeIconGrey2)
		{

		}
		else if(uiItem == upgradeIconGold3 || uiItem == upgradeIconGrey3)
		{

		}		
		else if(uiItem == upgradeIconGold4 || uiItem == upgradeIconGrey4)
		{

		}
	}
	
	/// <summary>
	/// Logs the pressed item's name, then maps turretSprite to Purchase(-1) and grey icon n to
	/// Purchase(n-1); gold icons are ignored.
	/// </summary>
	public void ButtonDown(tk2dUIItem uiItem)
	{
		print(uiItem.name);
		if(uiItem == turretSprite)
		{
			Purchase(-1);
		}
		else if(uiItem == upgradeIconGold1)
		{
			//do nothing
		}
			else if(uiItem == upgradeIconGrey1)
		{
			Purchase(0);
		}
		
		else if(uiItem == upgradeIconGold2)
		{
			//do nothing
		}
			else if(uiItem == upgradeIconGrey2)
		{
			Purchase(1);
		}
		
		else if(uiItem == upgradeIconGold3)
		{
			//do nothing
		}
			else if(uiItem == upgradeIconGrey3)
		{
			Purchase(2);
		}
		
		else if(uiItem == upgradeIconGold4)
		{
			//do nothing
		}
			else if(uiItem == upgradeIconGrey4)
		{
			Purchase(3);
		}
	}
	
	/// <summary>
	/// Shows the highlight and writes the turret description using the same rule as hovering the
	/// turret sprite.
	/// </summary>
	public void Highlight()
	{
		highlight.SetActive(true);
		
		if(turretUnlocked == -1)
				descriptionText.text = unlockText;
					else
				descriptionText.text = defaultText;
		
		descriptionText.transform.localPosition = new Vector3(0, descriptionText.transform.localPosition.y, descriptionText.transform.localPosition.z);
	}

	public void Unhighlight()
	{
		highlight.SetActive(false);
	}

	/// <summary>
	/// Does the same thing as pressing the turret sprite.
	/// </summary>
	public void OnClick()
	{
		Purchase(-1);
	}
}
