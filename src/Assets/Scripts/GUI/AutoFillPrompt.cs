/*
 * Shows or hides the prompt by activating or deactivating its object.
 */
using UnityEngine;

[System.Serializable]
public class AutoFillPrompt : MonoBehaviour
{
	public GameObject prompt;

	public virtual void ShowAutoFillPrompt ()
	{
		prompt.SetActive(true);
	}
	
	public virtual void HideAutoFillPrompt ()
	{
		prompt.SetActive(false);
	}
}
