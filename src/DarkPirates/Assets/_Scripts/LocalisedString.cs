/*
 * Whenever the object is enabled, fills its tk2d text with the localised string for stringKey,
 * followed by the optional suffix.
 */
using UnityEngine;

[System.Serializable]
public class LocalisedString : MonoBehaviour
{
	public string stringKey;
	public string append;
	
	public void OnEnable()
	{
		UpdateText();
	}
	
	public void UpdateText()
	{
		tk2dTextMesh textMesh = GetComponent<tk2dTextMesh>();
		if(textMesh)
		{
			// Double spaces become line breaks, so "A  B" shows on two lines.
			if(append.Length > 0)	GetComponent<tk2dTextMesh>().text = Language.GetText(stringKey).Replace("  ", "\n") + append;
			else	GetComponent<tk2dTextMesh>().text = Language.GetText(stringKey).Replace("  ", "\n");
		}
	}
}
