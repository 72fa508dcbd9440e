using UnityEngine;
using System.Collections.Generic;

// The zone's civilians from its earlier levels: those saved there (ResultsScreen set their name's pref) come along to be evacuated.
[System.Serializable]
public class RescuedPeopleController : MonoBehaviour
{
 public GameObject[] rescuedPeople;
 public static List<GameObject> peopleFromPreviousZones; // null in levels without this controller
 public static List<GameObject> peopleFromPreviousZonesNotInGroup = new List<GameObject>();

 public virtual void Awake()
 {
  peopleFromPreviousZones = new List<GameObject>();
  foreach(GameObject person in rescuedPeople)
  {
   bool saved = MyPlayerPrefs.GetInt(person.name) > 0;
   person.SetActive(saved);
   if(saved)
   peopleFromPreviousZones.Add(person);
  }
  
  rescuedPeople = peopleFromPreviousZones.ToArray();
  peopleFromPreviousZonesNotInGroup = new List<GameObject>(peopleFromPreviousZones);
 }

 public virtual void OnDestroy()
 {
  peopleFromPreviousZones = null;
 }
}
