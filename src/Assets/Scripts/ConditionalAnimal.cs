/*
 * Lets an animal join the commander's group only when every GameObject in peopleRequiredInGroup is
 * live in the group; otherwise a rally attempt shows the requirement bubble for two seconds. Once
 * a rally succeeds, reqsCompleted makes later rallies skip the check.
 */
using UnityEngine;
using System.Collections;
using System;

[System.Serializable]
public class ConditionalAnimal : AnimatedPeople {
	public GameObject[] peopleRequiredInGroup;
	public GameObject requirementSpeechBubble;
	public bool reqsCompleted = false;

	public override void CommanderRally() {
		if(!reqsCompleted) {
			bool requirementsSatisfied = true;
			for(int i = 0; i < peopleRequiredInGroup.Length; i++) {
				if(!PeopleController.livePeopleInGroup.Contains(peopleRequiredInGroup[i])) { 
					requirementsSatisfied = false; 
					break; 
				}
			}
			if(!requirementsSatisfied)  {
				// Stopping first restarts the two-second timer, so repeated failed rallies keep
				// the bubble showing.
				StopCoroutine("ShowRequirement");
				StartCoroutine("ShowRequirement");
				return;
			} else {
				RandomHappySpeech();
			}
		}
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

	public virtual void RandomHappySpeech() { SetSpeech("speech_pleased"); }
}
