/*
 * Animates one results-screen figure. SetSprite swaps the body sprite and starts a bounce, which
 * then runs a rising, fading "new" label if newCiv is set. SetHandColour picks the hand sprites
 * and starts random blinking, or hides hands and eyes. Jump starts an endless hop.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ResultsSprite : MonoBehaviour {
	#pragma warning disable

	public tk2dTextMesh nameText;
	public tk2dSprite sprite;
	public Renderer eyes;
	public tk2dSprite handsL;
	public tk2dSprite handsR;
	public tk2dTextMesh newText;
	
	public bool newCiv;
	
	#pragma warning restore
	
	private tk2dUIItem uiItem;
	
	public void Awake()
	{
		// Eyes stay hidden until SetSprite or BlinkLoop shows them.
		eyes.enabled = false;
		newCiv = false;
	}
	
	public virtual IEnumerator BlinkLoop () {
		eyes.enabled = true;
		while(true) {
			// Eyes stay open for 0.5 to 5 seconds, then close for 0.1 to 0.2 seconds.
			yield return new WaitForSeconds(Random.Range(0.5f, 5.0f));
			eyes.enabled = false;
			yield return new WaitForSeconds(Random.Range(0.1f, 0.2f));
			eyes.enabled = true;
		}
	}
	
	public virtual void SetName ( string s  ){
		nameText.text = s;
		nameText.Commit();
	}
	
	public virtual void SetSprite ( string s  ){
		eyes.enabled = true;
		sprite.SetSprite(s);
		StartCoroutine("Bounce");
	}
	
	public virtual IEnumerator Bounce () {
		// Grows by 0.01 per frame to 1.15, then shrinks back; from scale 1 that is about 15 frames
		// each way, after which the scale is snapped to exactly one.
		while(transform.localScale.x < 1.15f) {
			transform.localScale = transform.localScale + new Vector3(0.01f, 0.01f, 0.01f);
			yield return null;
		}
		while(transform.localScale.x > 1) {
			transform.localScale = transform.localScale - new Vector3(0.01f, 0.01f, 0.01f);
			yield return null;
		}
		
		transform.localScale = Vector3.one;
		// CheckNew reads newCiv only now, after the bounce, so a caller can set newCiv just after
		// SetSprite and still have the label shown.
		StartCoroutine("CheckNew");
	}
	
	public virtual IEnumerator CheckNew () {
		if(!newCiv)
			yield break;
		
		newText.GetComponent<Renderer>().enabled = true;
		// The label rises 0.07 per frame until its local y reaches 0.5. It then keeps rising while
		// alpha drops 0.05 per frame, about 20 frames from full opacity, before its renderer is
		// hidden.
		while(newText.transform.localPosition.y < 0.5f) {
			newText.transform.localPosition = new Vector3(newText.transform.localPosition.x, newText.transform.localPosition.y + 0.07f, newText.transform.localPosition.z);
			yield return null;
		}
		
		while(newText.color.a > 0) {
			newText.color = new Color(newText.color.r, newText.color.g, newText.color.b, newText.color.a - 0.05f);
			newText.transform.localPosition = new Vector3(newText.transform.localPosition.x, newText.transform.localPosition.y + 0.07f, newText.transform.localPosition.z);
			yield return null;
		}
		
		newText.GetComponent<Renderer>().enabled = false;
	}
	
	public virtual void SetHandColour ( HandColour col  ){
		switch(col)
		{
			case HandColour.White:
				handsL.SetSprite("results_hand_white");
				handsR.SetSprite("results_hand_white");
				StartCoroutine("BlinkLoop");
				break;
			case HandColour.Black:
				handsL.SetSprite("results_hand_black");
				handsR.SetSprite("results_hand_black");
				StartCoroutine("BlinkLoop");
				break;
			// Astronaut uses the same mime hand sprite as Mime.
			case HandColour.Astronaut:
				handsL.SetSprite("results_hand_mime");
				handsR.SetSprite("results_hand_mime");
				StartCoroutine("BlinkLoop");
				break;
			case HandColour.Green:
				handsL.SetSprite("results_hand_green");
				handsR.SetSprite("results_hand_green");
				StartCoroutine("BlinkLoop");
				break;
			case HandColour.Mime:
				handsL.SetSprite("results_hand_mime");
				handsR.SetSprite("results_hand_mime");
				StartCoroutine("BlinkLoop");
				break;
			// None and any unlisted colour hide both hands and the eyes and start no blinking.
			case HandColour.None:
				handsL.GetComponent<Renderer>().enabled = false;
				handsR.GetComponent<Renderer>().enabled = false;
				eyes.enabled = false;
				break;
			default:
				handsL.GetComponent<Renderer>().enabled = false;
				handsR.GetComponent<Renderer>().enabled = false;
				eyes.enabled = false;
				break;
		}
	}
	
	public virtual void Jump () {
		StartCoroutine("JumpLoop");
	}
	
	public virtual IEnumerator JumpLoop () {
		// Start positions are captured once; the body moves along z, and both hands use the left
		// hand's starting y.
		float bodyStart = sprite.transform.localPosition.z;
		float handStart = handsL.transform.localPosition.y;
		float time = 0;
		
		while(true) {
			yield return null;
			
			// Time advances by 8 per second and abs(sin) repeats every pi, so each hop lasts about
			// 0.39 seconds. Hands rise at most 0.9 and the body at most 1, and the loop has no
			// end.
			time = time + Time.deltaTime * 8;
			sprite.transform.localPosition = new Vector3(sprite.transform.localPosition.x, sprite.transform.localPosition.y, bodyStart + Mathf.Abs(Mathf.Sin(time)));
			handsL.transform.localPosition = new Vector3(handsL.transform.localPosition.x, handStart + Mathf.Abs(Mathf.Sin(time)) * 0.9f, handsL.transform.localPosition.z);
			handsR.transform.localPosition = new Vector3(handsR.transform.localPosition.x, handStart + Mathf.Abs(Mathf.Sin(time)) * 0.9f, handsR.transform.localPosition.z);
		}
	}
}
