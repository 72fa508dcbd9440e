/*
 * Drives the single player-controlled commander. It reads stick or mouse input for movement and
 * pulls nearby free people into its group. It spends that group on nearby buildings, either
 * speeding up construction or repairing damage. Update runs the building checks and input, and
 * FixedUpdate pins the height and applies movement and gathering. Static accessors choose nextCiv,
 * the group member used for the next ability, by type or by PeopleStatBoost scores. Only one
 * building is boosted and one repaired at a time, and an active boost always ends the repair.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using InControl;

[System.Serializable]
public class Commander : People
{
 public float gatherRange = 10;
 /// <summary>
 /// Cached in Awake so GatherPeople can compare against sqrMagnitude without a square root: a
 /// gatherRange of 10 gives 100.
 /// </summary>
 private float sqrGatherRange;
 [System.NonSerialized]
 public static Commander main;
 public GameObject nextCiv; // selected person for next group ability
 public PeopleType currentCivType;
 /// <summary>
 /// Cursor into PeopleController.livePeopleInGroup that SortCivs steps forward or backward with
 /// wraparound.
 /// </summary>
 private int previousCivIndex;

 public LayerMask buildingsLayer;
 /// <summary>
 /// True while a gamepad-opened turret slotting menu or sell menu is showing; it also stops walking
 /// in gamepad mode. selectedTurret holds the building whose menu is open.
 /// </summary>
 private bool menuMode;
 private Turret turretMenu;
 private SellableBuilding harvesterMenu;
 private GameObject selectedTurret;
 public GameObject buildingHighlight;
 /// <summary>
 /// Closest Player- or Decoy-tagged object within 5 units; CheckNearestBuilding refreshes it every
 /// frame.
 /// </summary>
 private GameObject nearestBuilding;
 /// <summary>
 /// Set through SetRotatingTurret; while true, Update and the movement part of FixedUpdate return
 /// early.
 /// </summary>
 private bool isRotatingTurret;
 [System.NonSerialized]
 public PlayerMadeBuilding boostedBuilding;
 [System.NonSerialized]
 public GameObject repairingBuilding;
 public AudioClip buildBoostingSound;
 
 public override void Awake()
 {
  main = this;
  myTransform = transform;
  sqrGatherRange = gatherRange * gatherRange;
  
  // A stored value of 2 for the walking speed upgrade raises acceleration by 15%.
  if(MyPlayerPrefs.GetInt("walkingspeedupgrade") == 2) // upgrade
   accel *= 1.15f;
 }

 public override void Init()
 {
  StartCoroutine("WalkAnimLoop");
  StartCoroutine("EyesLoop");
  walkTarget = Vector3.zero; // the position the player is currently walking towards
  
  if(MyPlayerPrefs.GetInt("healthupgrade") == 2) // upgrade
    maxHealth = 2 + 2; // +2 here because normal healthupgrade calculation is health = maxHealth + upgrade (but you could have only 2 civs)
  else
   maxHealth = 2 + 1;
  
     health = maxHealth;
 }
 
 /// <summary>
 /// Empty, so the base class's AI loop never steers the commander.
 /// </summary>
 public override IEnumerator AILoop()
 {
  yield break;
 }

 // Update is called once per frame
 public virtual void Update()
 {
  // Returns early while paused, with input disabled, while a turret is being rotated, during
  // cutscenes or after game over.
  if(Time.timeScale == 0)
  return;
  
  if(InputUtility.disableInput)
  return;
  
  if(isRotatingTurret)
  return;
  
  if(LevelCutscene.cutscenePlaying)
  return;
     
     if(GameController.gameOver)
     return;
  
  // CheckNearestBuilding runs first because the boost it may start makes CheckRepairBuildings drop
  // any repair in the same frame.
  CheckNearestBuilding();
  CheckRepairBuildings();
  MouseInput();
  GamepadInput();
 }

 public override void FixedUpdate()
 {

  // These steps sit before the guards, so y is pinned to 0 and smoothing continues during
  // cutscenes, turret rotation or death.
  Vector3 newpos = myTransform.position;
  newpos.y = 0;
  myTransform.position = newpos;
  
  // Each step halves the gap: going from 0 toward 1 gives 0.5, then 0.75, then 0.875.
  smoothDir = Vector3.Lerp(smoothDir, moveDirection, 0.5f);
 
  if(LevelCutscene.cutscenePlaying)
  return;
  
  if(isRotatingTurret)
  return;
  
  if(InputUtility.disableInput)
  return;

  if(GameController.gameOver)
  return;
  
  if(health <= 0)
  return;
  
  Walk();
  GatherPeople();
 }

// ======================================================================
// Turret stuff
// ======================================================================

 public static void SetRotatingTurret(bool b)
 {
  // Does nothing when there is no commander; GetRotatingTurret then reports false.
  if(main)
  main.isRotatingTurret = b;
 }
 
 public static bool GetRotatingTurret()
 {
  if(main && main.isRotatingTurret)
  return true;
  
  return false;
 }

// ======================================================================
// gamepad input
// ======================================================================
 public virtual void GamepadInput()
 {
  InputDevice inputDevice = CurrentXboxUser.GetActiveDevice();
  
  // If the building whose menu is open has been deactivated, the menu state is dropped. The
  // menuMode check comes first, so a null selectedTurret is never read.
  if(menuMode && !selectedTurret.activeInHierarchy) // if destroyed
  {
   menuMode = false;
   turretMenu = null;
   harvesterMenu = null;
   selectedTurret = null;
  }
  
  if(InputUtility.gamepadMode)
  {
   // The first else below pairs with the Sequence check and the second with this check. While a
   // turret is being placed, only the highlight is hidden.
   if(TurretManager.currentTurret == -1)
   if(Sequence.allowConstruction && !Sequence.displayingText)
   {
    // Action1 opens the nearest building's menu. A Turret's slotting menu is tried first,
    // otherwise a SellableBuilding's sell menu, and menuMode is set only when the Show call
    // returns true.
    if(inputDevice.Action1.WasPressed)
    {
     if(nearestBuilding)
     {
      Turret t = nearestBuilding.GetComponent("Turret") as Turret;
      if(t)
      {
       if(t.ShowSlottingMenu())
       {
        menuMode = true;
        turretMenu = t;
        selectedTurret = nearestBuilding;
       }
      }
      else
      {
       SellableBuilding h = nearestBuilding.GetComponent("SellableBuilding") as SellableBuilding;
       if(h)
       {
        if(h.ShowSellMenu())
        {
         menuMode = true;
         harvesterMenu = h;
         selectedTurret = nearestBuilding;
        }
       }
      }
     }
    }
   }
   else // clear menu if window opens
   {
    if(turretMenu)
    turretMenu.HideSlottingMenu();
    
    if(harvesterMenu)
    harvesterMenu.HideSellMenu();
   
    menuMode = false;
    turretMenu = null;
    harvesterMenu = null;
    selectedTurret = null;
    
    HideBuildingHighlight();
   }
   else
   {
    HideBuildingHighlight();
   }
   
   
   
   if(menuMode)
   if( inputDevice.Action2.WasPressed || inputDevice.RightBumper.WasPressed || inputDevice.RightTrigger.WasPressed )
   {
    if(turretMenu)
    turretMenu.HideSlottingMenu();
    
    if(harvesterMenu)
    harvesterMenu.HideSellMenu();
    
    menuMode = false;
    turretMenu = null;
    harvesterMenu = null;
    selectedTurret = null;
   }
  }
  else
  {
   HideBuildingHighlight();
  }
 }

// ======================================================================
// Shared input
// ======================================================================

 public virtual void CheckNearestBuilding()
 {
  // A deactivated building is forgotten so the highlight and health bar are no longer drawn on it.
  if(nearestBuilding && !nearestBuilding.activeInHierarchy)
  nearestBuilding = null;
 
  if(nearestBuilding) // draw colour highlight
  {
   buildingHighlight.transform.position = nearestBuilding.transform.position;
   // The health bar request is repeated every frame for as long as the object stays nearest.
   nearestBuilding.SendMessage("ShowHealthBar");
   
   if(InputUtility.gamepadMode)
   {
    Turret t = nearestBuilding.GetComponent("Turret") as Turret;
    if(t)
    t.ShowRangeIndicator(0);
   }
  }

  // Player- and Decoy-tagged objects are searched for the closest one strictly under 5 units away.
  // With objects at 3 and 4.5 units, the one at 3 wins; one at exactly 5 is ignored.
  GameObject[] playerBuildings = GameObject.FindGameObjectsWithTag("Player");
  GameObject[] decoys = GameObject.FindGameObjectsWithTag("Decoy");
  
  List<GameObject> targets = new List<GameObject>();
  foreach(GameObject g in playerBuildings)
  targets.Add(g);
  foreach(GameObject g in decoys)
  targets.Add(g);
  
  float closestDistance = 5;
  int closestIndex = -1;
  
  for(int i = 0; i < targets.Count; i++)
  {
   float distance;
   distance = Vector3.Distance(transform.position, targets[i].transform.position);

   if(distance < closestDistance)
   {
    closestDistance = distance;
    closestIndex = i;
   }
  }
  
  if(closestIndex >= 0)
  {
   // State is only re-evaluated when the closest object changes. HideBuildingHighlight clears
   // nearestBuilding, so objects that take the hiding branches count as new on every call, and
   // BoostConstruction's same-building check stops the boost from restarting.
   if(targets[closestIndex] != nearestBuilding) // new building
   {
    nearestBuilding = targets[closestIndex];
    
    PlayerMadeBuilding p = nearestBuilding.GetComponent("PlayerMadeBuilding") as PlayerMadeBuilding;
    if(p)
    {
     // A finished building gets the highlight only in gamepad mode, and any boost is cancelled. A
     // building under construction is boosted only once its drop pod is done.
     if(!p.underConstruction)
     {
      if(InputUtility.gamepadMode)
      {
       buildingHighlight.SetActive(true);
      }
      else
      {
       buildingHighlight.SetActive(false);
      }
      
      buildingHighlight.transform.position = nearestBuilding.transform.position;
      BoostConstruction(null);
     }
     else // boost
     {
      if(p.dropPodDone)
      BoostConstruction(p);
      else
      BoostConstruction(null);
      
      HideBuildingHighlight();
     }
    }
    else
    {
     BoostConstruction(null);
     HideBuildingHighlight();
    }
   }
  }
  else
  {
   // Nothing within range: cancel any boost and clear nearestBuilding.
   BoostConstruction(null);
   HideBuildingHighlight();
  }
 }

 public virtual void CheckRepairBuildings()
 {
  // With no group members, any running repair is stopped.
  if(PeopleController.livePeopleInGroup.Count <= 0)
  {
   if(repairingBuilding)
   RepairBuilding(null);
  }
  else
  {

  // The current repair ends if its building was deactivated, is at full health, or a construction
  // boost is active. The early return leaves picking a new target to the next frame.
  if(repairingBuilding)
  {
   if(!repairingBuilding.activeInHierarchy)
   {
    RepairBuilding(null);
    return;
   }
   
   Building b = repairingBuilding.GetComponent("Building") as Building;
   
   if(!(b.health < b.maxHealth))
   {
    RepairBuilding(null);
    return;
   }
   
   if(boostedBuilding)
   {
    RepairBuilding(null);
    return;
   }
  }
  
  if(boostedBuilding)  // don't repair it if building
  return;
  
  // Building- and Player-tagged objects are combined, and barricades are skipped. The closest one
  // strictly under 5 units away is chosen, as in CheckNearestBuilding.
  GameObject[] buildings = GameObject.FindGameObjectsWithTag("Building");
  GameObject[] playerBuildings = GameObject.FindGameObjectsWithTag("Player");
  
  GameObject[] targets = new GameObject[buildings.Length + playerBuildings.Length];
  buildings.CopyTo(targets, 0);
  playerBuildings.CopyTo(targets, buildings.Length);
  
  float closestDistance = 5;
  int closestIndex = -1;
  
  for(int i = 0; i < targets.Length; i++)
  {
   if(targets[i].GetComponent("Barricade")) // don't repair it if it's a barricade
   {
    continue;
   }
   
   float distance;
   distance = Vector3.Distance(transform.position, targets[i].transform.position);

   if(distance < closestDistance)
   {
    closestDistance = distance;
    closestIndex = i;
   }
  }
  
  if(closestIndex >= 0)
  {
   // Only a change of target is acted on. A closest building at full health clears the repair, and
   // a target without a Building component changes nothing.
   if(repairingBuilding != targets[closestIndex]) // new building
   {
    Building b = targets[closestIndex].GetComponent("Building") as Building;
    if(b)
    {
     if(b.health < b.maxHealth)
     RepairBuilding(targets[closestIndex]);
     else
     RepairBuilding(null);
    }
   }
  }
  else
  {
   RepairBuilding(null);
  }
  
  }
 }
 
 // called by CheckRepairBuildings()
 public virtual void RepairBuilding(GameObject building)
 {
  // Guards first, then any previous repair is cancelled before the new one starts. The speed is
  // fixed at this moment, so later group changes have no effect until the target changes.
  if(building)
  {
    if(boostedBuilding)
    return;
    
    if(PeopleController.livePeopleInGroup.Count <= 0)
    return;
  
   if(building == repairingBuilding)
   return;
   
   if(repairingBuilding)
   {
    Building b = repairingBuilding.GetComponent("Building") as Building;
    b.CancelRepair();
   }
  
   repairingBuilding = building;
   float repairBoostSpeed = 0;
   
   // Each member adds repairSpeed + 1, and the total is clamped to 15. Three members with
   // repairSpeed 2 give 9; six of them would give 18, clamped to 15.
   for(int i = 0; i < PeopleController.livePeopleInGroup.Count; i++)
   {
    PeopleStatBoost p = PeopleController.livePeopleInGroup[i].GetComponent("PeopleStatBoost") as PeopleStatBoost;
    repairBoostSpeed += p.repairSpeed + 1;
   }
   
   repairBoostSpeed = Mathf.Clamp(repairBoostSpeed, 0, 15);
   
   Building b2 = repairingBuilding.GetComponent("Building") as Building;
   b2.RepairBuilding(repairBoostSpeed);
   AudioManager.Play(buildBoostingSound, repairingBuilding.transform.position);
  }
  else if(repairingBuilding)
  {
   Building b = repairingBuilding.GetComponent("Building") as Building;
   b.CancelRepair();
   repairingBuilding = null;
  }
 }

 // called by CheckNearestBuilding()
 public virtual void BoostConstruction(PlayerMadeBuilding building)
 {
  // The previous boost is cancelled before switching. The speed is computed once here, like the
  // repair speed.
  if(building)
  {
    if(PeopleController.livePeopleInGroup.Count <= 0)
    return;
    
   if(building == boostedBuilding)
   return;
   
   if(boostedBuilding)
   boostedBuilding.CancelConstructionBoost();
   
   boostedBuilding = building;
   float buildBoostSpeed = 0;
   
   // The boost is the sum of buildSpeed times 0.2: members with 1, 2 and 2 give 5 × 0.2 = 1.0.
   for(int i = 0; i < PeopleController.livePeopleInGroup.Count; i++)
   {
    PeopleStatBoost p = PeopleController.livePeopleInGroup[i].GetComponent("PeopleStatBoost") as PeopleStatBoost;
    buildBoostSpeed += p.buildSpeed;
   }
   
   if(boostedBuilding) {    
    boostedBuilding.BoostConstruction(buildBoostSpeed * 0.2f);
    AudioManager.Play(buildBoostingSound, boostedBuilding.transform.position);
   }
  }
  else if(boostedBuilding)
  {
   boostedBuilding.CancelConstructionBoost();
   boostedBuilding = null;
  }
 }

 // called by CheckNearestBuilding()
 public virtual void HideBuildingHighlight()
 {
  // Clearing nearestBuilding makes the next CheckNearestBuilding treat the closest object as new.
  buildingHighlight.SetActive(false);
  nearestBuilding = null;
 }

 public virtual void MouseInput()
 {
 // Mouse handling only runs outside gamepad mode.
 if(!InputUtility.gamepadMode)
 {
   Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);

  // A left click off the UI, with no turret being placed, toggles the clicked Turret's slotting
  // menu or else a SellableBuilding's sell menu. The raycast reaches 2000 units on buildingsLayer
  // only.
  if (Input.GetMouseButtonDown (0) && !GameController.isOverUI && TurretManager.currentTurret == -1)
  {
   RaycastHit hit = new RaycastHit();
   if (Physics.Raycast (ray, out hit, 2000, buildingsLayer))
   {
    Turret t = hit.collider.gameObject.GetComponent(typeof(Turret)) as Turret;
    if(t)
    {
     t.ToggleSlottingMenu();
    }
    else
    {
     SellableBuilding h = hit.collider.gameObject.GetComponent(typeof(SellableBuilding)) as SellableBuilding;
     if(h)
     h.ToggleSellMenu();
    }
   }
  }
  
  else if (!GameController.isOverUI)
  {
   // Hovering shows the health bar of a finished building and a turret's range indicator.
   RaycastHit hit = new RaycastHit();
   if (Physics.Raycast (ray, out hit, 2000, buildingsLayer)) // mouse rolls onto building
   {
    PlayerMadeBuilding d = hit.collider.gameObject.GetComponent(typeof(PlayerMadeBuilding)) as PlayerMadeBuilding;
    if(d)
    if(!d.underConstruction) // not under construction
    {
     d.ShowHealthBar();
    }
    
    Turret t = hit.collider.gameObject.GetComponent(typeof(Turret)) as Turret;
    if(t)
    {
     t.ShowRangeIndicator(0);
    }
   }
  }
  
  // sort nextCiv by scrolling mouse
  float wheelDelta = Input.GetAxis("Mouse ScrollWheel");
  
  if(wheelDelta > 0)
  SortCivs(true);
  else if(wheelDelta < 0)
  SortCivs(false);
 }
 }

 public virtual void SetWalkPoint()
 {
  // this is where the map is
  Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
   
  // walkTarget is set only when the ray hits no collider within 2000 units; the mouse point is
  // converted at depth 0.
  if(!Physics.Raycast(ray, 2000))
  walkTarget = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));
 }

 // called by FixedUpdate()
 public virtual void GatherPeople()
 {
  // No gathering until Sequence.allowConstruction is set.
  if(!Sequence.allowConstruction)
  return;
  
  // gather normal civs
  for(int i = 0; i < PeopleController.livePeopleNotInGroup.Count; i++)
  {
   // Destroyed entries are removed in place, and i is stepped back so the element that shifts into
   // this slot is not skipped.
   if(!PeopleController.livePeopleNotInGroup[i])
   {
    Debug.Log("Error: person destroyed");
    PeopleController.livePeopleNotInGroup.RemoveAt(i);
    i--;
   }
   else if((myTransform.position - PeopleController.livePeopleNotInGroup[i].transform.position).sqrMagnitude < sqrGatherRange)
   {
    People p = PeopleController.livePeopleNotInGroup[i].GetComponent("People") as People;
    p.CommanderRally();
   }
  }
 
  // gather previous civs
  if(RescuedPeopleController.peopleFromPreviousZones == null)
  return;
  
  for(int i = 0; i < RescuedPeopleController.peopleFromPreviousZonesNotInGroup.Count; i++)
  {
   if((myTransform.position - RescuedPeopleController.peopleFromPreviousZonesNotInGroup[i].transform.position).sqrMagnitude < sqrGatherRange)
   {
    People p = RescuedPeopleController.peopleFromPreviousZonesNotInGroup[i].GetComponent("People") as People;
    p.CommanderRally();
   }
  }
 }

 public virtual void Walk()
 {
  InputDevice inputDevice = CurrentXboxUser.GetActiveDevice();

  // Reset every step, so no input means no force; it stays zero while a gamepad menu is open.
  moveDirection = Vector3.zero;
  
  if( (InputUtility.gamepadMode && menuMode) ) // no walk mode when in menus
  return;
  
  moveDirection.x += inputDevice.LeftStickX.Value;
  moveDirection.z += inputDevice.LeftStickY.Value;
  // Outside gamepad mode the direction becomes unit length, so (1,0,1) becomes about
  // (0.71,0,0.71). In gamepad mode the stick magnitude is kept, so a partial tilt accelerates
  // less.
  if(!InputUtility.gamepadMode)
  moveDirection.Normalize();


  // A 0.5-unit ray per axis against terrainLayer zeroes only the component heading into terrain,
  // so the commander slides along walls instead of stopping.
  if(moveDirection.x > 0 && Physics.Raycast(transform.position, Vector3.right, 0.5f, terrainLayer)) // right
  moveDirection.x = 0;
   
  if(moveDirection.x < 0 && Physics.Raycast(transform.position, Vector3.left, 0.5f, terrainLayer)) // left
  moveDirection.x = 0;
  
  if(moveDirection.z > 0 && Physics.Raycast(transform.position, Vector3.forward, 0.5f, terrainLayer)) // up
  moveDirection.z = 0;
  
  if(moveDirection.z < 0 && Physics.Raycast(transform.position, Vector3.back, 0.5f, terrainLayer)) // down
  moveDirection.z = 0;

  // move faster through holes
  if(Physics.Linecast(transform.position + new Vector3(0,4,0), transform.position, 1 << 28)) // holes
  GetComponent<Rigidbody>().AddForce(moveDirection * accel * 0.19f, ForceMode.Acceleration);
  else
  GetComponent<Rigidbody>().AddForce(moveDirection * accel, ForceMode.Acceleration);
 }

 // called by MouseInput()
 public virtual void SortCivs(bool scrollUp) // sort nextCiv by scrolling
 {
  // An empty group leaves nextCiv unchanged; a single member is simply selected.
  if(PeopleController.livePeopleInGroup.Count <= 0)
  return;
  
  try
  {
   // set nextCiv to single civ if list only has one entry
   if(PeopleController.livePeopleInGroup.Count == 1)
   {
    if(PeopleController.livePeopleInGroup[0] != null)
    nextCiv = PeopleController.livePeopleInGroup[0];
    
    return;
   }
   
   // sort nextCiv
   if(PeopleController.livePeopleInGroup.Count > 1)
   {
    GameObject currentCiv = nextCiv;
    // Steps until a different member is picked. With 3 members, index 2 scrolling up wraps to 0,
    // and index 0 scrolling down wraps to 2. If nextCiv was not in the group, the first step ends
    // the loop. Any exception is logged rather than thrown.
    while(currentCiv == nextCiv)
    {
     if(scrollUp)
     {
     previousCivIndex = (previousCivIndex + 1) % PeopleController.livePeopleInGroup.Count;
   
     nextCiv = PeopleController.livePeopleInGroup[Mathf.Clamp(previousCivIndex,0,PeopleController.livePeopleInGroup.Count)];
     }
     else
     {
      previousCivIndex--;
      if(previousCivIndex < 0)
      previousCivIndex = PeopleController.livePeopleInGroup.Count-1;
  
      nextCiv = PeopleController.livePeopleInGroup[Mathf.Clamp(previousCivIndex,0,PeopleController.livePeopleInGroup.Count-1)];
     }
    }
   }
  }
 catch(System.Exception ex)
 {
  Debug.Log("SortCiv Error: " + ex.Message);
 }
 }
 
 // called by GetNextCivilian()
 public virtual void GetNextCivSameType()
 {
  // Picks the first group member of currentCivType other than the current nextCiv. From
  // GetNextCivilian, nextCiv is null, so any member of that type qualifies; if none exists,
  // SortCivs(true) picks one.
  GameObject tempNextCiv = nextCiv;
  
  for(int i = 0; i < PeopleController.livePeopleInGroup.Count; i++)
  {
   if(((People)PeopleController.livePeopleInGroup[i].GetComponent("People")).type == currentCivType && tempNextCiv != PeopleController.livePeopleInGroup[i])
   {
    nextCiv = PeopleController.livePeopleInGroup[i];
    break;
   }
  }
  
  // all similar civs destroyed, use first in list
  if(nextCiv == null)
  {
   SortCivs(true);
  }
 }

// ======================================================================
// Shared functions
// ======================================================================

 public static void RemoveCiv(GameObject civ)
 {
  // Clearing nextCiv makes GetNextCivilian choose a fresh member on its next call.
  if(main.nextCiv == civ)
  {
   main.nextCiv = null;
  }
  
  PeopleController.livePeopleInGroup.Remove(civ);
 }

public static GameObject GetNextCivilian()
{
 // The existing nextCiv is reused; a new one is only chosen when it is null, and the result can
 // still be null.
 if(main.nextCiv == null && PeopleController.livePeopleInGroup.Count > 0)
 {
  main.GetNextCivSameType();
 }
 
 return main.nextCiv;
}

/// <summary>
/// GetBalanced, GetDamage and GetAcid recompute nextCiv on every call and return null for an empty
/// group.
/// </summary>
public static GameObject GetBalanced()
{
 if(PeopleController.livePeopleInGroup.Count > 0)
 {
  main.GetNextBalanced();
 }
 else
 main.nextCiv = null;
 
 return main.nextCiv;
}
public static GameObject GetDamage()
{
 if(PeopleController.livePeopleInGroup.Count > 0)
 {
  main.GetNextDamage();
 }
 else
 main.nextCiv = null;
 
 return main.nextCiv;
}
public static GameObject GetAcid()
{
 if(PeopleController.livePeopleInGroup.Count > 0)
 {
  main.GetNextAcid();
 }
 else
 main.nextCiv = null;
 
 return main.nextCiv;
}

 // called by mouse controls
 public virtual void GetNextAcid()
 {
  // Picks the highest armourReduction. Ties keep the earliest member because of the strict
  // comparison, and index 0 is used when no value exceeds 0: with 0.2, 0.5, 0.5, member 1 is
  // chosen.
  float bestScore = 0;
  int bestIndex = 0;
 
  for(int i = 0; i < PeopleController.livePeopleInGroup.Count; i++)
  {
   PeopleStatBoost p = PeopleController.livePeopleInGroup[i].GetComponent("PeopleStatBoost") as PeopleStatBoost;
   
   if(bestScore < p.armourReduction)
   {
    bestScore = p.armourReduction;
    bestIndex = i;
   }
  }
  
  nextCiv = PeopleController.livePeopleInGroup[bestIndex];
 }

 // called by mouse controls
 public virtual void GetNextDamage()
 {
  // Same selection as GetNextAcid, scored by damage.
  float bestScore = 0;
  int bestIndex = 0;
 
  for(int i = 0; i < PeopleController.livePeopleInGroup.Count; i++)
  {
   PeopleStatBoost p = PeopleController.livePeopleInGroup[i].GetComponent("PeopleStatBoost") as PeopleStatBoost;
   
   if(bestScore < p.damage)
   {
    bestScore = p.damage;
    bestIndex = i;
   }
  }
  
  nextCiv = PeopleController.livePeopleInGroup[bestIndex];
 }

 
 // called by mouse controls
 public virtual void GetNextBalanced()
 {
  // Scores damage + reloadRate + range: (1, 0.5, 2) scores 3.5 and beats (2, 1, 0), which scores
  // 3.
  float bestScore = 0;
  int bestIndex = 0;
 
  for(int i = 0; i < PeopleController.livePeopleInGroup.Count; i++)
  {
   PeopleStatBoost p = PeopleController.livePeopleInGroup[i].GetComponent("PeopleStatBoost") as PeopleStatBoost;
   
   if(bestScore < p.damage + p.reloadRate + p.range)
   {
    bestScore = p.damage + p.reloadRate + p.range;
    bestIndex = i;
   }
  }
  
  nextCiv = PeopleController.livePeopleInGroup[bestIndex];
 }
 
// ======================================================================

 public override void Damage(GameObject source)
 {
  // Hits are ignored while the commander is inactive, stunned or knocked over. Each hit costs one
  // health, so a commander with 3 health falls on the third hit. A survivor is pushed 40 velocity
  // units away from the source and stunned for 0.5 seconds.
  if(!this.gameObject.activeInHierarchy)
      return;
      
      if(stun || knockedOver)
    return;
    
  health -= 1;
  
  if(health <= 0)
  Kill();
  else
  {
   Vector3 forceDirection = (transform.position - source.transform.position).normalized;
   GetComponent<Rigidbody>().AddForce(forceDirection * 40, ForceMode.VelocityChange);
   StartCoroutine(Stun(0.5f));
   RandomBadSpeech();
  }
 }

 /// <summary>
 /// Same health rule without the knockback, stun or speech, for damage with no source.
 /// </summary>
 public virtual void Damage()
 {
  if(!this.gameObject.activeInHierarchy)
      return;
      
      if(stun || knockedOver)
    return;
    
  health -= 1;
  
  if(health <= 0)
  Kill();
 }
 
 public override void Kill()
 {
  // PeopleController is notified, a ghost is spawned, and GameController is asked to run
  // RespawnCommander with 5. Deactivating last stops Update and FixedUpdate, and the
  // activeInHierarchy guards block further damage; main still refers to this object.
  PeopleController.CommanderDead();
  CacheManager.Instantiate(ghost, transform.position, Quaternion.identity);
  GameObject.FindGameObjectWithTag("GameController").SendMessage("RespawnCommander", 5);
    this.gameObject.SetActive(false);
 }
 
// ======================================================================
// emotion fx
// ======================================================================

public override void Panic()
{
}

/// <summary>
/// Both Panic overloads are empty, so the commander never panics.
/// </summary>
public override void Panic(GameObject source)
{
}

// ======================================================================
// civ orders
// ======================================================================
public virtual void GetEvacCivs(GameObject pad)
{
  // Each member's Evac coroutine runs on the commander, so it stops if the commander is
  // deactivated. The group list is then emptied.
  for(int i = 0; i < PeopleController.livePeopleInGroup.Count; i++)
  {
   StartCoroutine(((People)PeopleController.livePeopleInGroup[i].GetComponent("People")).Evac(pad));
  }
  
  PeopleController.livePeopleInGroup.Clear();
}
}
