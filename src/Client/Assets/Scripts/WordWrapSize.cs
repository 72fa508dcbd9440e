/*
 * On wake, turns on formatting for a text mesh, gives it the current language's font, and sets its
 * word-wrap width from one of three inspector values.
 */
using UnityEngine;
using System;

[Serializable]
public class WordWrapSize : MonoBehaviour
{
	public		tk2dTextMesh		text;
	public		int					wrapSizeEnglish;
	public		int					wrapSizeJapanese;
	public		int					wrapSizeChinese;
	
	public WordWrapSize()
	{
		wrapSizeEnglish	= 3051;
		wrapSizeJapanese= 1437;
		wrapSizeChinese = 3051;
	}
	
	public virtual void Awake()
	{
		// A text mesh on this object takes precedence over one assigned in the inspector.
		if (GetComponent(typeof(tk2dTextMesh))) text = (tk2dTextMesh)GetComponent(typeof(tk2dTextMesh));
		
		text.formatting = true;
		text.font = Language.GetFont();
		// Languages not listed here keep the mesh's current wrap width.
		switch (Language.language)
		{
			case Language.TextLanguage.English:
				text.wordWrapWidth = wrapSizeEnglish;
				break;
			case Language.TextLanguage.Japanese:
				text.wordWrapWidth = wrapSizeJapanese;
				break;
			case Language.TextLanguage.Chinese_Simp:
				text.wordWrapWidth = wrapSizeChinese;
				break;
		}
	}
	
	public virtual void Main()
	{
	}
}
