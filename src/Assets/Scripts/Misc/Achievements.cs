/*
 * Records game statistics and unlock flags in PlayerPrefs. The counter methods add to a stored
 * total and then send OnGameStateChange to the object held in main, which Start assigns, so that
 * object must have started first. ReportAchievement turns an id from 1 to 11 into a flag set to 1;
 * other ids do nothing.
 */
using UnityEngine;

[System.Serializable]
public class Achievements : MonoBehaviour {
    [System.NonSerialized]
    public static Achievements main;

    public virtual void Start() {
        main = this;
    }

    public static void ReportSendCrystalsCollected(int amount) {
        // Reads the stored total, which is 0 when the key is missing, and writes back the sum: 40
        // stored plus 5 gives 45.
        PlayerPrefs.SetInt("Crystals", PlayerPrefs.GetInt("Crystals") + amount);
        main.SendMessage("OnGameStateChange");
    }
    
    public static void ReportEnemyDefeated() {
        PlayerPrefs.SetInt("Kills", PlayerPrefs.GetInt("Kills") + 1);
        main.SendMessage("OnGameStateChange");
    }

    public static void ReportOrbitalStrike() {
        PlayerPrefs.SetInt("Nukes", PlayerPrefs.GetInt("Nukes") + 1);
        main.SendMessage("OnGameStateChange");
    }

    public static void ReportGameProgress(float progress) {
    }

    /// <summary>
    /// Reporting an id again is harmless, because the flag is always written as 1.
    /// </summary>
    public static void ReportAchievement(int id) {
        switch (id) {
            case 1:
                PlayerPrefs.SetInt("BeatZone1", 1);
                break;
            case 2:
                PlayerPrefs.SetInt("BeatZone2", 1);
                break;
            case 3:
                PlayerPrefs.SetInt("BeatZone3", 1);
                break;
            case 4:
                PlayerPrefs.SetInt("BeatZone4", 1);
                break;
            case 5:
                PlayerPrefs.SetInt("BeatZone5", 1);
                break;
            case 6:
                PlayerPrefs.SetInt("BeatZone6", 1);
                break;
            case 7:
                PlayerPrefs.SetInt("AllUpgrades", 1);
                break;
            case 8:
                PlayerPrefs.SetInt("SavedAllPeople", 1);
                break;
            case 9:
                PlayerPrefs.SetInt("AllStars", 1);
                break;
            case 10:
                PlayerPrefs.SetInt("NukeABoss", 1);
                break;
            case 11:
                PlayerPrefs.SetInt("Kaijuoligist", 1);
                break;
        }
    }

    public static void ShowAchievementUI() {

    }
}
