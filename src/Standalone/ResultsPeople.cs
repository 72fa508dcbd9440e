/*
 * Fills the first results panel each time it is enabled. It shows one ResultsSprite per saved
 * person, makes the figures jump when the target was fully met, then sets isDone so ResultsScreen
 * can advance.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ResultsPeople : MonoBehaviour {
	public ResultsSprite[] resultsPlayers;
	
	public bool isDone;
	
	public ResultsScreen resultsScreen;
	public AudioClip yaySound;
	
	public void OnEnable()
	{
		StartCoroutine("Play");
	}
	
	public virtual IEnumerator Play () {
		if(ObjectivePeople.peopleTarget > resultsPlayers.Length)
			Debug.LogError("Not enough blank people to display results");
		
		for(int i = 0; i < resultsPlayers.Length; i++) {
			// Slots past the target are hidden; for example, a target of 3 with 5 slots hides
			// slots 3 and 4.
			if(i > (ObjectivePeople.peopleTarget - 1))
			 	resultsPlayers[i].gameObject.SetActive(false);
		}
		
		for(int i = 0; i < PeopleController.peopleSaved.Count; i++) {
			yield return new WaitForSeconds(0.2f);
			
			People person = ((People)PeopleController.peopleSaved[i].GetComponent(typeof(People)));
			resultsPlayers[i].SetSprite(person.resultsSprite);
			resultsPlayers[i].SetName(person.personName);
			resultsPlayers[i].SetHandColour(person.handColour);
			if(MyPlayerPrefs.GetInt(PeopleController.peopleSaved[i].name) == 1)
				resultsPlayers[i].newCiv = true;
		}
		
		yield return new WaitForSeconds(1);
		
		// The figures jump, 0.05 seconds apart, only when every targeted person was saved.
		if(PeopleController.peopleSaved.Count == ObjectivePeople.peopleTarget) {
			if(yaySound)
				AudioManager.Play(yaySound);
			
			for(int i = 0; i < PeopleController.peopleSaved.Count; i++) {
				resultsPlayers[i].Jump();
				yield return new WaitForSeconds(0.05f);
			}
		}
		
		yield return new WaitForSeconds(1);
		
		isDone = true;
	}
}
