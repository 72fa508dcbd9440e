using UnityEngine;

[System.Serializable]
public class WasteCleanUpPeople : MonoBehaviour
{
    public int wasteCleanedUp;

    // picks up each piece of waste (tag "Waste") it walks over
    public virtual void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Waste"))
        {
            wasteCleanedUp++;
            Destroy(other.gameObject);
        }
    }
}
