/*
 * Runs a scripted list of SequenceItem steps. Awake localizes each non-empty dialogue and finds
 * the DialogueBox and MoveCamera on the main camera. The Start coroutine then shows the box,
 * applies the current step through ProcessSequence and polls once per frame. On each frame it sets
 * the static allowConstruction and displayingText flags and advances through NextSequence on
 * timeout or click. Once index passes the last step, it hides the box, resets the flags, sets
 * isDone and activates every child.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class Sequence : MonoBehaviour {
	
	protected DialogueBox dialogueBox;
	public int index = 0;
	public SequenceItem[] sequence;
	[System.NonSerialized]
	public static bool isDone = false;
	float startTime;
	[System.NonSerialized]
	public static bool displayingText = false;
	[System.NonSerialized]
	public static bool allowConstruction = true;
	MoveCamera moveCam;
	
	/// <summary>
	/// Runs before Start, so each dialogue already holds its localized text when ProcessSequence
	/// shows it.
	/// </summary>
	public virtual void  Awake (){
		isDone = false;
		for (int i = 0; i < sequence.Length; i++)
			if (sequence[i].dialogue.Length > 0)
				sequence[i].dialogue = Language.GetText(sequence[i].dialogue);
        dialogueBox = Camera.main.GetComponentInChildren<DialogueBox>();
		moveCam = Camera.main.GetComponent<MoveCamera>();
	}

	public void OnDisable() {
		allowConstruction = true;
		isDone = true;
	}
	
	public IEnumerator Start (){
		GameController.paused = false;
		QuickMenuBase.open = false;
        yield return null;
		
		dialogueBox.ShowDialogueBox ();
		ProcessSequence (index);
		while (index<sequence.Length) {
			// Ends the coroutine at once and skips the cleanup after the loop, so the box stays
			// shown and isDone is not set here.
			if (InputUtility.disableInput)
				yield break;
			while (GameController.paused || QuickMenuBase.open)
				yield return null;
			
			InControl.InputDevice inputDevice = CurrentXboxUser.GetActiveDevice();
			
			// Construction is blocked only by a step that has dialogue and does not set
			// allowConstruction itself.
			if (sequence[index].allowConstruction)
				allowConstruction = true;
			else if (sequence[index].dialogue.Length == 0)
				allowConstruction = true;
			else
				allowConstruction = false;
			
			if (sequence[index].dialogue.Length == 0)
				displayingText = false;
			else
				displayingText = true;
				
			if (sequence[index].moveCameraTo && moveCam) {
				moveCam.FocusOnTarget(sequence[index].moveCameraTo);
			}
			
			if (sequence[index].timed > 0) {
				// The last timed step is forced to one second, so a final step set to 5 still ends
				// one second after it began.
				if (index == sequence.Length-1) {
					sequence[index].timed = 1;
				}
				
				if (Time.time - startTime > sequence[index].timed)
					NextSequence ();
				
				if (index == sequence.Length) {
					break;
				}
			}
			
			// While text is still typing, a press reveals the full text instead of advancing; a
			// click advances the step only after typing has finished.
			if (dialogueBox.isTyping) {
				if (inputDevice.Action2.WasPressed || inputDevice.Action1.WasPressed || Input.GetMouseButtonDown(0))
					dialogueBox.ShowAllText(sequence[index].dialogue);
			} else if (sequence[index].continueWithMouseClick){
				if (inputDevice.Action1.WasPressed || Input.GetMouseButtonDown(0)) {
					NextSequence ();
					if (index == sequence.Length) {
						break;
					}
				}
			}

			
			yield return null;

			
		}
		
		dialogueBox.HideDialogueBox ();
		allowConstruction = true;
		displayingText = false;
		isDone = true;
		
		
		for (int i = 0; i<transform.GetChildCount (); i ++)
			transform.GetChild (i).gameObject.SetActive(true);

		
		if (MonsterController.main)
			MonsterController.main.recountMonsters = true;
		
		
	}

	
	public void ProcessSequence(int i){
        //return if already done
		if (i >= sequence.Length)
			return;

        //for timed sequences
		startTime = Time.time;
		
        //set new dialogue
		if (sequence[index].dialogue!=string.Empty)
			dialogueBox.SetText (sequence[index].dialogue);

        //show continue arrow if used
		if (sequence[index].continueWithMouseClick)
			dialogueBox.ShowContinueArrow (true);
		else
			dialogueBox.ShowContinueArrow (false);
		
        //activate gameobjects for this sequence
		if (sequence[index].setActive.Length > 0) {
			for (int j = 0, jcnt = sequence[index].setActive.Length; j < jcnt; j++)
				if (sequence[index].setActive[j])
    				sequence[index].setActive[j].SetActive(true);
		}
        //or deactivate any gameobjects
		if (sequence[index].deactivate.Length > 0) {
			for (int j=0, jcnt =sequence[index].deactivate.Length; j< jcnt; j++)
				if (sequence[index].deactivate[j])
					sequence[index].deactivate[j].SetActive(false);
		}
		
        //show or hide the dialogue box
		if (sequence[index].dialogue==string.Empty)
			dialogueBox.HideDialogueBox ();
		else
			dialogueBox.ShowDialogueBox ();
	}
	
	public void NextSequence(){
		// Past the end it only increments, leaving index equal to sequence.Length, which the Start
		// loop checks in order to break.
		index +=1;
		if (index >= sequence.Length)
			return;
		ProcessSequence(index);
	}
	
	
	
	
	
	
}
