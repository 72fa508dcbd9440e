using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// The level's civilians (tag "People"), sorted by where they are; the ones carried over from earlier zones are kept apart (RescuedPeopleController).
[System.Serializable]
public class PeopleController : MonoBehaviour
{
 public static List<GameObject> livePeople; // alive: in the group, outside it, in turrets or evacuated
 public static List<GameObject> livePeopleInGroup; // following the Commander
 public static List<GameObject> livePeopleNotInGroup; // waiting to be gathered
 public static List<GameObject> peopleSaved; // ever rallied and not dead
 public static List<GameObject> peopleEvaced;
 public static List<GameObject> deadPeople;

 public virtual void Awake()
 {
  livePeople = new List<GameObject>();
  livePeopleInGroup = new List<GameObject>();
  livePeopleNotInGroup = new List<GameObject>();
  peopleSaved = new List<GameObject>();
  peopleEvaced = new List<GameObject>();
  deadPeople = new List<GameObject>();
 }

 public virtual void Start()
 {
  foreach(GameObject person in GameObject.FindGameObjectsWithTag("People"))
  {
   if(!RescuedPeopleController.peopleFromPreviousZonesNotInGroup.Contains(person))
   livePeople.Add(person);
  }
  livePeopleNotInGroup.AddRange(livePeople);
 }

 // called by People.CommanderRally()
 public static void Rally(GameObject person)
 {
  livePeopleNotInGroup.Remove(person);
  RescuedPeopleController.peopleFromPreviousZonesNotInGroup.Remove(person);
  livePeopleInGroup.Add(person);
  
  if(livePeople.Contains(person) && !peopleSaved.Contains(person))
  peopleSaved.Add(person);
 }

 // called by Commander.Kill(): the group stays where it is, to be gathered again
 public static void CommanderDead()
 {
  foreach(GameObject person in livePeopleInGroup)
  {
   ((People)person.GetComponent(typeof(People))).isInCommanderGroup = false;
   (livePeople.Contains(person) ? livePeopleNotInGroup : RescuedPeopleController.peopleFromPreviousZonesNotInGroup).Add(person);
  }
  
  livePeopleInGroup.Clear();
  Commander.main.nextCiv = null;
 }
}
