// Stand-in for the platform's achievements service (the console's / store's stats push, not available here): the
// component on the Achievements object that receives OnGameStateChange. Nothing is sent anywhere; it keeps the
// counts it was last told (Kills, Crystals, Nukes, as Achievements wrote them to PlayerPrefs).
using UnityEngine;

public class PlatformStats : MonoBehaviour
{
    public int kills, crystals, nukes;

    void OnGameStateChange()
    {
        kills = PlayerPrefs.GetInt("Kills");
        crystals = PlayerPrefs.GetInt("Crystals");
        nukes = PlayerPrefs.GetInt("Nukes");
    }
}
