/*
 * Holds a global cheat flag that SetCheatMode can turn on only when running in the editor;
 * elsewhere it forces the flag to false.
 */
using UnityEngine;


[System.Serializable]
public class CheatMode : MonoBehaviour {
    [System.NonSerialized]
    public static bool cheatMode;

	public static void SetCheatMode(bool mode) {
        bool enableCheats = true;
        if(enableCheats && Application.isEditor)
		    cheatMode = mode;
        else
            cheatMode = false;
	}
	
	public static bool GetCheatMode() {
		return cheatMode;
	}
}
