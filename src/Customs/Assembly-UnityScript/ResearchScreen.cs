/*
 * Drives the lab screen. On Awake it seeds turret unlock and upgrade preferences from a text
 * table. It then switches between sub-panels (commander upgrades, civilian database, bestiary and
 * five turret upgrade tabs) in response to tk2d buttons and controller input. Each panel opener
 * calls HideAll first and sets windowOpen, so only one panel shows at a time and the back control
 * knows whether to return to the lab view or leave for the map. Button handlers are attached in
 * OnEnable and removed in OnDisable, and leaving saves preferences before the map scene loads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class ResearchScreen : MonoBehaviour
{
	public TextAsset turretStats;
	public List<TurretData> turretData;
	public GameObject purchaseEffect;
	public GameObject labBackground;
	public tk2dUIItem continueBtn;
	public tk2dUIItem wartableBtn;
	public tk2dUIItem databaseBtn;
	public tk2dUIItem technologyBtn;
	public tk2dUIItem kaijubiologyBtn;
	public GameObject wartableNew;
	public GameObject databaseNew;
	public GameObject technologyNew;
	public GameObject kaijubiologyNew;
	public tk2dUIItem upgradeTurretAcidBtn;
	public tk2dUIItem upgradeTurretCannonBtn;
	public tk2dUIItem upgradeTurretLaserBtn;
	public tk2dUIItem upgradeTurretRocketsBtn;
	public tk2dUIItem upgradeTurretUtilitiesBtn;
	public GameObject upgradeTabs;
	public tk2dUIItem backBtn;
	public GameObject acidNew;
	public GameObject cannonNew;
	public GameObject laserNew;
	public GameObject rocketsNew;
	public GameObject utilitiesNew;
	public GameObject wartableText;
	public GameObject databaseText;
	public GameObject technologyText;
	public GameObject kaijubiologyText;
	public GameObject bestiary;
	public GameObject upgradeCommander;
	public GameObject upgradeTurretAcid;
	public GameObject upgradeTurretCannon;
	public GameObject upgradeTurretLaser;
	public GameObject upgradeTurretRockets;
	public GameObject upgradeTurretUtilities;
	public GameObject civDatabase;
	public tk2dTextMesh descriptionText;
	public GameObject sciencePointsTotal;
	public GameObject labPlayer;
	
	/// <summary>
	/// True while a sub-panel is shown; BackBtnDown reads it to choose between closing the panel
	/// and leaving the screen.
	/// </summary>
	private bool windowOpen;
	/// <summary>
	/// Last object sent Highlight; it is not cleared on unhighlight, so it keeps receiving
	/// Unhighlight until another button replaces it.
	/// </summary>
	private GameObject highlightedButton;
	
	/// <summary>
	/// Seeding preferences in Awake puts them in place before this component's Start and before the
	/// first frame.
	/// </summary>
	public virtual void Awake()
    {
		LoadData();
    }
	
	/// <summary>
	/// Waits one frame, then resets to the lab view: every panel, hover label, the back button and
	/// the science total are hidden, the lab background is shown and the description is cleared.
	/// </summary>
	public virtual System.Collections.IEnumerator Start()
    {
		yield return null;
		
		windowOpen = false;
		bestiary.SetActive(false);
		upgradeCommander.SetActive(false);
		upgradeTurretAcid.SetActive(false);
		upgradeTurretCannon.SetActive(false);
		upgradeTurretLaser.SetActive(false);
		upgradeTurretRockets.SetActive(false);
		upgradeTurretUtilities.SetActive(false);
		backBtn.gameObject.SetActive(false);
		upgradeTabs.SetActive(false);
		civDatabase.SetActive(false);
		wartableText.SetActive(false);
		databaseText.SetActive(false);
		technologyText.SetActive(false);
		kaijubiologyText.SetActive(false);
		
		labBackground.SetActive(false);
		
		sciencePointsTotal.SetActive(false);
		
		labBackground.SetActive(true);
		
		descriptionText.text = string.Empty;
	}
	
	/// <summary>
	/// Each subscription here has a matching removal in OnDisable; keep the two lists in step, or
	/// re-enabling adds a second handler to a button. Hover labels start hidden each time the
	/// screen is enabled.
	/// </summary>
	public virtual void OnEnable()
    {
		continueBtn.OnDown += ContinueBtn;
		wartableBtn.OnDown += WartableBtn;
		wartableBtn.OnHoverOver += WartableHoverOver;
		wartableBtn.OnHoverOut += WartableHoverOut;
		databaseBtn.OnDown += DatabaseBtn;
		databaseBtn.OnHoverOver += DatabaseHoverOver;
		databaseBtn.OnHoverOut += DatabaseHoverOut;
		technologyBtn.OnDown += TechnologyBtn;
		technologyBtn.OnHoverOver += TechnologyHoverOver;
		technologyBtn.OnHoverOut += TechnologyHoverOut;
		kaijubiologyBtn.OnDown += KaijubiologyBtn;
		kaijubiologyBtn.OnHoverOver += KaijubiologyHoverOver;
		kaijubiologyBtn.OnHoverOut += KaijubiologyHoverOut;
		upgradeTurretAcidBtn.OnDown += UpgradeTurretAcidBtnDown;
		upgradeTurretCannonBtn.OnDown += UpgradeTurretCannonBtnDown;
		upgradeTurretLaserBtn.OnDown += UpgradeTurretLaserBtnDown;
		upgradeTurretRocketsBtn.OnDown += UpgradeTurretRocketsBtnDown;
		upgradeTurretUtilitiesBtn.OnDown += UpgradeTurretUtilitiesBtnDown;
		backBtn.OnDown += BackBtnDown;
		wartableText.SetActive(false);
		databaseText.SetActive(false);
		technologyText.SetActive(false);
		kaijubiologyText.SetActive(false);
	}
	
	public virtual void OnDisable()
    {
		continueBtn.OnDown -= ContinueBtn;
		wartableBtn.OnDown -= WartableBtn;
		wartableBtn.OnHoverOver -= WartableHoverOver;
		wartableBtn.OnHoverOut -= WartableHoverOut;
		databaseBtn.OnDown -= DatabaseBtn;
		databaseBtn.OnHoverOver -= DatabaseHoverOver;
		databaseBtn.OnHoverOut -= DatabaseHoverOut;
		technologyBtn.OnDown -= TechnologyBtn;
		technologyBtn.OnHoverOver -= TechnologyHoverOver;
		technologyBtn.OnHoverOut -= TechnologyHoverOut;
		kaijubiologyBtn.OnDown -= KaijubiologyBtn;
		kaijubiologyBtn.OnHoverOver -= KaijubiologyHoverOver;
		kaijubiologyBtn.OnHoverOut -= KaijubiologyHoverOut;
		upgradeTurretAcidBtn.OnDown -= UpgradeTurretAcidBtnDown;
		upgradeTurretCannonBtn.OnDown -= UpgradeTurretCannonBtnDown;
		upgradeTurretLaserBtn.OnDown -= UpgradeTurretLaserBtnDown;
		upgradeTurretRocketsBtn.OnDown -= UpgradeTurretRocketsBtnDown;
		upgradeTurretUtilitiesBtn.OnDown -= UpgradeTurretUtilitiesBtnDown;
		backBtn.OnDown -= BackBtnDown;
	}
	
	/// <summary>
	/// Input is ignored while paused or while input is globally disabled; on the active controller,
	/// Action2 acts as back and Action4 acts as continue.
	/// </summary>
	public virtual void Update()
    {
		if ((Time.timeScale == 0))
        {
            return;
        }
		
		if (InputUtility.disableInput)
        {
            return;
        }
		
		var device = CurrentXboxUser.GetActiveDevice();
		if (device.Action2.WasPressed)
        {
			BackBtnDown();
        }
        if (device.Action4.WasPressed)
        {
            ContinueBtn();
        }
	}
	
	/// <summary>
	/// Rebuilds turretData from turretStats, skipping the first line as a header. Each later line,
	/// trimmed, becomes one TurretData, so a turret's list index is the i used in the preference
	/// keys below. A GetInt result of -1 means the key is absent.
	/// </summary>
	public virtual void LoadData()
    {
		turretData = new List<TurretData>();
		
		string[] lines = this.turretStats.text.Split(new char[]{"\n"[0]});
		
		for (int i=1; i < lines.Length; ++i)
        {
			turretData.Add(new TurretData(lines[i].Trim()));
		}
		
		for (int i=0; i < turretData.Count; ++i)
        {
			// Turrets marked Unlocked, and the Harvester, are forced to 1. Otherwise
			// turretUnlock{i} is seeded to 0 only if it has no value yet and the preference named
			// by unlockLevel exists, so an earlier value is never overwritten.
			if (turretData[i].unlockLevel == "Unlocked" || turretData[i].name == "Harvester")
            {
				MyPlayerPrefs.SetInt("turretUnlock" + i, 1);
			} else if (MyPlayerPrefs.GetInt("turretUnlock" + i, -1) == -1 && MyPlayerPrefs.GetInt(turretData[i].unlockLevel, -1) > -1)
            {
				MyPlayerPrefs.SetInt("turretUnlock" + i, 0);
            }
			
			// Each upgrade slot is seeded to 0 once its unlock preference is above 0. For example,
			// turret 3 whose upgrade1Unlock preference holds 2, and which has no turret3Upgrade1
			// yet, gets turret3Upgrade1 = 0; an existing value is kept.
			if (MyPlayerPrefs.GetInt(turretData[i].upgrade1Unlock, -1) > 0 && MyPlayerPrefs.GetInt("turret" + i + "Upgrade1", -1) == -1)
            {
				MyPlayerPrefs.SetInt("turret" + i + "Upgrade1", 0);
            }
			if (MyPlayerPrefs.GetInt(turretData[i].upgrade2Unlock, -1) > 0 && MyPlayerPrefs.GetInt("turret" + i + "Upgrade2", -1) == -1)
            {
				MyPlayerPrefs.SetInt("turret" + i + "Upgrade2", 0);
            }
			if (MyPlayerPrefs.GetInt(turretData[i].upgrade3Unlock, -1) > 0 && MyPlayerPrefs.GetInt("turret" + i + "Upgrade3", -1) == -1)
            {
				MyPlayerPrefs.SetInt("turret" + i + "Upgrade3", 0);
            }
		}
	}
	
	/// <summary>
	/// Keeps one button highlighted: the previous one gets Unhighlight before the new one gets
	/// Highlight. Both are sent by SendMessage, so the target needs methods with those names.
	/// </summary>
	public virtual void HighlightButton(GameObject button)
    {
		UnhighlightAll();
		highlightedButton = button;
		button.SendMessage("Highlight");
	}
	
	public virtual void UnhighlightAll()
    {
		if (highlightedButton)
			highlightedButton.SendMessage("Unhighlight");
	}
	
	/// <summary>
	/// Spawns the purchase effect prefab at the given world position with no rotation.
	/// </summary>
	public virtual void PurchaseEffect(Vector3 pos)
    {
		Instantiate(this.purchaseEffect, pos, Quaternion.identity);
	}
	
	/// <summary>
	/// Hides every panel, hover label, the back button, the lab background, the science total and
	/// the lab player, and clears windowOpen. Panel openers re-show what they need after calling
	/// it.
	/// </summary>
	public virtual void HideAll()
    {
		windowOpen = false;
		bestiary.SetActive(false);
		upgradeCommander.SetActive(false);
		upgradeTurretAcid.SetActive(false);
		upgradeTurretCannon.SetActive(false);
		upgradeTurretLaser.SetActive(false);
		upgradeTurretRockets.SetActive(false);
		upgradeTurretUtilities.SetActive(false);
		backBtn.gameObject.SetActive(false);
		upgradeTabs.SetActive(false);
		civDatabase.SetActive(false);
		wartableText.SetActive(false);
		databaseText.SetActive(false);
		technologyText.SetActive(false);
		kaijubiologyText.SetActive(false);
		
		labBackground.SetActive(false);
		
		sciencePointsTotal.SetActive(false);
		
		labPlayer.SetActive(false);
	}
	
	public virtual void BackBtnDown()
    {
        // Ignores the press up to one frame after IDCard.openFrame; for example, an openFrame of
        // 100 blocks every frame up to 101.
        if ((IDCard.openFrame + 1) >= Time.frameCount)
        {
            return;
        }
        
		// With a panel open, back returns to the lab view, and Commit pushes the cleared text to
		// the mesh; with no panel open it leaves through ContinueBtn.
		if (windowOpen)
        {
			HideAll();
			labBackground.SetActive(true);
			descriptionText.text = string.Empty;
			descriptionText.Commit();
			labPlayer.SetActive(true);
		} else
        {
			ContinueBtn();
		}
	}

	/// <summary>
	/// Loads the menu scene without calling MyPlayerPrefs.Save, unlike ContinueBtn.
	/// </summary>
	public virtual void MainMenuBtn()
    {
		LoadingScreen.LoadLevel("Menu");
	}
	
	public virtual void ContinueBtn()
    {
		// Leaving is refused during the first second after the level loads; otherwise preferences
		// are saved before the map scene loads, so the seeded unlocks persist.
		if (!(Time.timeSinceLevelLoad < 1))
        {
			MyPlayerPrefs.Save();
			LoadingScreen.LoadLevel("Map");
		}
	}
	
	/// <summary>
	/// Panel openers share one pattern: hide everything, mark a window open, show the panel with
	/// the back button and science total, then hide that section's new marker.
	/// </summary>
	public virtual void WartableBtn()
    {
		HideAll();
		windowOpen = true;
		upgradeCommander.SetActive(true);
		backBtn.gameObject.SetActive(true);
		sciencePointsTotal.SetActive(true);
		wartableNew.SetActive(false);
	}
	
	/// <summary>
	/// Hover handlers only toggle the section's label; clicking a section hides it again through
	/// HideAll.
	/// </summary>
	public virtual void WartableHoverOver()
    {
		wartableText.SetActive(true);
	}
	
	public virtual void WartableHoverOut()
    {
		wartableText.SetActive(false);
	}
	
	public virtual void DatabaseBtn()
    {
		HideAll();
		windowOpen = true;
		civDatabase.SetActive(true);
		backBtn.gameObject.SetActive(true);
		sciencePointsTotal.SetActive(true);
		databaseNew.SetActive(false);
	}
	
	public virtual void DatabaseHoverOver()
    {
		databaseText.SetActive(true);
	}
	
	public virtual void DatabaseHoverOut()
    {
		databaseText.SetActive(false);
	}
	
	/// <summary>
	/// Opens the upgrade tabs on the cannon tab; UpgradeTurretCannonBtnDown hides everything again
	/// and re-shows the tabs, back button and total itself.
	/// </summary>
	public virtual void TechnologyBtn()
    {
		HideAll();
		windowOpen = true;
		backBtn.gameObject.SetActive(true);
		upgradeTabs.SetActive(true);
		sciencePointsTotal.SetActive(true);
		UpgradeTurretCannonBtnDown();
		technologyNew.SetActive(false);
	}
	
	public virtual void TechnologyHoverOver()
    {
		technologyText.SetActive(true);
	}
	
	public virtual void TechnologyHoverOut()
    {
		technologyText.SetActive(false);
	}
	
	public virtual void KaijubiologyBtn()
    {
		HideAll();
		windowOpen = true;
		bestiary.SetActive(true);
		backBtn.gameObject.SetActive(true);
		sciencePointsTotal.SetActive(true);
		kaijubiologyNew.SetActive(false);
	}
	
	public virtual void KaijubiologyHoverOver()
    {
		kaijubiologyText.SetActive(true);
	}
	
	public virtual void KaijubiologyHoverOut()
    {
		kaijubiologyText.SetActive(false);
	}

	/// <summary>
	/// Turret tab handlers keep upgradeTabs visible, so the player can switch turret types without
	/// going back first.
	/// </summary>
	public virtual void UpgradeTurretAcidBtnDown()
    {
		HideAll();
		windowOpen = true;
		upgradeTurretAcid.SetActive(true);
		backBtn.gameObject.SetActive(true);
		upgradeTabs.SetActive(true);
		sciencePointsTotal.SetActive(true);
		acidNew.SetActive(false);
	}
	
	public virtual void UpgradeTurretCannonBtnDown()
    {
		HideAll();
		windowOpen = true;
		upgradeTurretCannon.SetActive(true);
		backBtn.gameObject.SetActive(true);
		upgradeTabs.SetActive(true);
		sciencePointsTotal.SetActive(true);
		cannonNew.SetActive(false);
	}
	
	public virtual void UpgradeTurretLaserBtnDown()
    {
		HideAll();
		windowOpen = true;
		upgradeTurretLaser.SetActive(true);
		backBtn.gameObject.SetActive(true);
		upgradeTabs.SetActive(true);
		sciencePointsTotal.SetActive(true);
		laserNew.SetActive(false);
	}
	
	public virtual void UpgradeTurretRocketsBtnDown()
    {
		HideAll();
		windowOpen = true;
		upgradeTurretRockets.SetActive(true);
		backBtn.gameObject.SetActive(true);
		upgradeTabs.SetActive(true);
		sciencePointsTotal.SetActive(true);
		rocketsNew.SetActive(false);
	}
	
	public virtual void UpgradeTurretUtilitiesBtnDown()
    {
		HideAll();
		windowOpen = true;
		upgradeTurretUtilities.SetActive(true);
		backBtn.gameObject.SetActive(true);
		upgradeTabs.SetActive(true);
		sciencePointsTotal.SetActive(true);
		utilitiesNew.SetActive(false);
	}
}
