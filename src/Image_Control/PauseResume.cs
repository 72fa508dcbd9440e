/*
 * Asks the object tagged GameController to pause by sending it a Pause message.
 */
using UnityEngine;

[System.Serializable]
public class PauseResume : MonoBehaviour
{
    public void Pause()
    {
        GameObject.FindGameObjectWithTag("GameController").SendMessage("Pause");
    }
}
