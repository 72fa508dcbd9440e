using UnityEngine;

[System.Serializable]
public class Lab1 : Sequence {
	public Lab2 lab2;
	
	public override void Awake () {
		// disable if done before and hand over to lab2
		if(MyPlayerPrefs.GetInt("Lab1") == 1) {
			this.enabled = false;
			lab2.enabled = true;
		}
		
		// set up lab1 sciencepoints
		else {
			// The flag is set before the sequence plays, so any later Awake hands straight over to
			// lab2, even if this run is left midway.
			MyPlayerPrefs.SetInt("Lab1", 1);
			
			//give player 50 science points for free to get things first time round(not including repeats)
			if(MyPlayerPrefs.GetInt("sciencePoints") < 50)
				MyPlayerPrefs.SetInt("sciencePoints", 50);
			
			for(int i = 0; i < sequence.Length; i++)
				if(sequence[i].dialogue.Length > 0)
					sequence[i].dialogue = Language.GetText(sequence[i].dialogue);
			
			dialogueBox = (DialogueBox)Camera.main.GetComponentInChildren(typeof(DialogueBox));
		}
	}
}
