/*
 * Plays an intro cutscene: the white background's height and the black sprite's alpha grow from
 * zero to their starting values over half a second of real time, while each frame slides in from
 * 100 units to the right, one every 0.3 seconds. Every Slide increments activeFrames before its
 * first yield, so all frames are counted before any of them finishes. Each frame holds for 4
 * seconds and then slides 100 units left of its rest spot. When the last one arrives, FadeOut
 * shrinks the backgrounds and deactivates the object, and OnDisable then clears cutscenePlaying.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class LevelCutscene : MonoBehaviour
{
	public Transform[] frames;
	private int activeFrames;
	public Transform whiteBG;
	public tk2dSprite blackBG;
	public static bool cutscenePlaying;
	
	public IEnumerator Start()
	{
		cutscenePlaying = true;
		float delay = 0;
		foreach(Transform frame in frames)
		{
			// With three frames the delays are 0.3, 0.6 and 0.9 seconds.
			delay += 0.3f;
			StartCoroutine(Slide(frame, delay));
		}
		
		float whiteStart = whiteBG.localScale.y;
		Vector3 whiteScale = whiteBG.localScale;
		whiteScale.y = 0;
		whiteBG.localScale = whiteScale;
		
		float blackStart = blackBG.color.a;
		Color blackColour = blackBG.color;
		blackColour.a = 0;
		blackBG.color = blackColour;
		
		// Real time keeps this intro independent of Time.timeScale, unlike Slide.
		float startTime = Time.realtimeSinceStartup;
		while(Time.realtimeSinceStartup - startTime < 0.5f)
		{
			whiteScale = whiteBG.localScale;
			// Elapsed times two gives a 0 to 1 factor, so at 0.25 seconds the height is half of
			// whiteStart.
			whiteScale.y = whiteStart * (Time.realtimeSinceStartup - startTime) * 2;
			whiteBG.localScale = whiteScale;
			blackColour = blackBG.color;
			blackColour.a = blackStart * (Time.realtimeSinceStartup - startTime) * 2;
			blackBG.color = blackColour;
			yield return null;
		}
		
		// The loop exits before the factor reaches 1, so the start values are set exactly here.
		whiteScale = whiteBG.localScale;
		whiteScale.y = whiteStart;
		whiteBG.localScale = whiteScale;
		blackColour = blackBG.color;
		blackColour.a = blackStart;
		blackBG.color = blackColour;
	}
	
	public void OnDisable()
	{
		cutscenePlaying = false;
	}
	
	public IEnumerator Slide(Transform frame, float delay)
	{
		activeFrames += 1;
		Vector3 endPos = frame.localPosition;
		Vector3 startPos = frame.localPosition;
		startPos.x = frame.localPosition.x + 100;
		frame.localPosition = startPos;
		// Before this wait the frame sits off to the right.
		yield return new WaitForSeconds(delay);
		float speed = 50;
		while(frame.localPosition.x != endPos.x)
		{
			// Speed starts at 50 and rises by 600 units per second each second. MoveTowards never
			// overshoots, so the exact equality check ends the loop.
			speed += Time.deltaTime * 600;
			frame.localPosition = Vector3.MoveTowards(frame.localPosition, endPos, speed * Time.deltaTime);
			yield return null;
		}
		
		yield return new WaitForSeconds(4);
		
		
		// The exit target is 100 units left of the frame's rest position, and it starts from zero
		// speed.
		endPos.x -= 100;
		speed = 0;
		while(frame.localPosition.x != endPos.x)
		{
			speed += Time.deltaTime * 600;
			frame.localPosition = Vector3.MoveTowards(frame.localPosition, endPos, speed * Time.deltaTime);
			yield return null;
		}
		
		activeFrames -= 1;
		
		// Only the last frame to finish starts the fade-out.
		if(activeFrames == 0)
		{
			StartCoroutine(FadeOut());
		}
	}
	
	public IEnumerator FadeOut()
	{
		float whiteStart = whiteBG.localScale.y;
		float blackStart = blackBG.color.a;
		
		float startTime = Time.realtimeSinceStartup;
		while(Time.realtimeSinceStartup - startTime < 0.5f)
		{
			Vector3 whiteScale = whiteBG.localScale;
			// Lerp clamps its factor at 1, so a late frame cannot push past zero.
			whiteScale.y = Mathf.Lerp(whiteStart, 0, (Time.realtimeSinceStartup - startTime) * 2);
			whiteBG.localScale = whiteScale;
			Color blackColour = blackBG.color;
			blackColour.a = Mathf.Lerp(blackStart, 0, (Time.realtimeSinceStartup - startTime) * 2);
			blackBG.color = blackColour;
			yield return null;
		}
		
		// Deactivating the object fires OnDisable, which clears cutscenePlaying.
		gameObject.SetActive(false);
	}
}
