/*
 * Gates a person's rally on other group members: each GameObject in peopleRequiredInGroup must be
 * in PeopleController.livePeopleInGroup, or a two-second requirement bubble shows and the rally
 * stops. Passing the check plays one of six random happy speeches.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ConditionalPeople : People {
	public GameObject[] peopleRequiredInGroup;
	public GameObject requirementSpeechBubble;
	public bool reqsCompleted = false;

	public override void CommanderRally() {
		if(!reqsCompleted) {
			bool requirementsSatisfied = true;
			// An empty list passes at once; the first missing member ends the scan.
			for(int i = 0; i < peopleRequiredInGroup.Length; i++) {
				if(!PeopleController.livePeopleInGroup.Contains(peopleRequiredInGroup[i])) { 
					requirementsSatisfied = false; 
					break;  
				}
			}
			if(!requirementsSatisfied)  {
				StopCoroutine("ShowRequirement");
				StartCoroutine("ShowRequirement");
				return;
			} else {
				RandomHappySpeech();
			}
		}
		// If canBeRallied is false, the happy speech still plays but reqsCompleted stays false, so
		// the next rally checks again.
		if(canBeRallied) {
			PeopleController.Rally(gameObject);
			isInCommanderGroup = true;
			accel = Commander.main.accel + 10;
			SetReqsComplete(true);
		}
	}

	public virtual void SetReqsComplete(bool complete) { reqsCompleted = complete; }
	
	public virtual IEnumerator ShowRequirement() {
		requirementSpeechBubble.SetActive(true);
		yield return new WaitForSeconds(2);
		requirementSpeechBubble.SetActive(false);
	}

	public virtual void RandomHappySpeech() {
		// The integer overload excludes 6, giving values 0 to 5.
		var randomSpeech = Random.Range(0, 6);
		switch(randomSpeech) {
			case 0:
				SetSpeech("speech_bigsmile");
				break;
			case 1:
				SetSpeech("speech_celebrate");
				break;
			case 2:
				SetSpeech("speech_joy");
				break;
			case 3:
				SetSpeech("speech_pleased");
				break;
			case 4:
				SetSpeech("speech_smile");
				break;
			case 5:
				SetSpeech("speech_yay");
				break;
		}
	}
}
