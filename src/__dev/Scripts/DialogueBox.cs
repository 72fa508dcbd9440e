/*
 * Shows a speaker portrait, a name label and typewriter-style dialogue. SetText restarts the
 * TypeText coroutine by name, and TypeText reveals one more character per frame through maxChars
 * while a typing sound plays. ShowAllText stops the reveal and shows the full text at once.
 * isTyping tells callers whether a reveal is still running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang.Runtime;

[System.Serializable]
public partial class DialogueBox : MonoBehaviour
{

	public tk2dSprite image;
	public tk2dTextMesh nameBox;
	public tk2dTextMesh text;
	public GameObject continueArrow;
	public GameObject dialogueBox;
	public bool isTyping;
	private AudioSource audioSource;

	public  virtual void Awake ()
	{
		audioSource = GetComponent < AudioSource > ();
		text.font = Language.GetFont ();
		text.inlineStyling = true;
		text.color = Color.white;
		text.font = Language.GetFont ();
		text.text = string.Empty;
		text.Commit ();
		// The box starts hidden until ShowDialogueBox is called.
		HideDialogueBox ();
	}

	public  virtual void SetText ( string t )
	{
		// The running reveal is stopped first so two coroutines never write to the same text mesh.
		StopCoroutine ( "TypeText" );
		StartCoroutine ( "TypeText" , CheckImage ( t ) );
	}

	public  virtual void SetImage ( string imageName )
	{
		image.SetSprite ( imageName );
		// Only these three portraits set a name, and any other name leaves the previous label in
		// place.
		if ( imageName == "Brian" ) nameBox.text = Language.GetText ( "Menu.Brian" );
		else if ( imageName == "Volker" ) nameBox.text = Language.GetText ( "Menu.Volker" );
		else if ( imageName == "Soldier" ) nameBox.text = Language.GetText ( "Menu.Soldier" );
	}

	public  virtual void SetText ( string imageName , string dialogue )
	{
		SetImage ( imageName );
		StopCoroutine ( "TypeText" );
		StartCoroutine ( "TypeText" , dialogue );
	}

	public  virtual IEnumerator TypeText ( string t )
	{
		// "^n" markers become real newlines before the target length is taken.
		t = t.Replace ( "^n" , "\n" );
		isTyping = true;

		int currentStringLength;
		currentStringLength = 0;
		int targetLength = t.Length;

		audioSource.outputAudioMixerGroup = AudioManager.main.sfxGroup;

		// The reveal waits one frame before it starts the sound and sets the text.
		yield return null;

		audioSource.Play ();
		text.text = RuntimeServices.op_Addition ( "^c333f", CheckImage ( t ) );

		while ( currentStringLength < targetLength )
		{
			currentStringLength++;
			// One character per frame, so a 60-character line takes 60 frames.
			text.maxChars = currentStringLength;
			yield return null;
		}

		audioSource.Stop ();
		isTyping = false;
	}

	public  virtual void ShowAllText ( string t )
	{
		isTyping = false;
		audioSource.Stop ();
		StopCoroutine ( "TypeText" );
		// Full display is capped at 300 characters.
		text.maxChars = 300;
		text.text = RuntimeServices.op_Addition ( "^c333f", CheckImage ( t ) );
		text.Commit ();
	}

	public  virtual void ShowContinueArrow ( bool b )
	{
		continueArrow.SetActive ( b );
	}

	public  virtual void ShowDialogueBox ()
	{
		dialogueBox.SetActive ( true );
	}

	public  virtual void HideDialogueBox ()
	{
		dialogueBox.SetActive ( false );
	}

}
