using UnityEngine;

[System.Serializable]
public class Lab2 : Sequence {
	/// <summary>
	/// A missing turretUnlock8 key reads as -1, so this sequence runs only when that key is stored
	/// as exactly 0 and Lab2 is not yet set.
	/// </summary>
	public override void Awake () {
		// disable if done before, or if turret 8's unlock value isn't 0
		if(MyPlayerPrefs.GetInt("Lab2") == 1 ||
			 MyPlayerPrefs.GetInt("turretUnlock8", -1) != 0 ||
			 MyPlayerPrefs.GetInt("turretUnlock8", 1) != 0)
			this.enabled = false;
		
		// set up lab2 sciencepoints
		else {
			MyPlayerPrefs.SetInt("Lab2", 1);
			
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
