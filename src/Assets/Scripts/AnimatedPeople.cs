/*
 * Animates a sprite character from its rigidbody speed and smoothed direction: each frame it flips
 * the body sprite, ties the body's local height to its world z, and plays a walk, walk-back or
 * idle clip at a speed-scaled rate. Stun pauses all of this for t seconds, and the walk, eye and
 * bad-speech routines become no-ops.
 */
using System.Collections;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class AnimatedPeople : People {
	public tk2dSpriteAnimator bodyAnim;

	public virtual void Update() {
		// While stunned, the animator stops and nothing below runs until Stun clears the flag.
		if (stun) {
			bodyAnim.Stop();
			return;
		}
		var agentVelMag = GetComponent<Rigidbody>().velocity.magnitude;
		//body flip code
		tk2dBaseSprite bodySprite = bodyAnim.Sprite;
		var localPosition = body.localPosition;
		localPosition.y = 999.9f - body.position.z;
		body.localPosition = localPosition;
		// Facing negative z, moving right flips the sprite to negative scale; otherwise moving
		// right sets positive scale. An x of exactly zero keeps the current scale.
		if (smoothDir.z < 0) {
			if (smoothDir.x > 0) {
				if (bodySprite.scale.x != -spriteXScale) {
					var scale = bodySprite.scale;
					scale.x = -spriteXScale;
					bodySprite.scale = scale;
				}
			}
			else {
				if (smoothDir.x < 0) {
					if (bodySprite.scale.x != spriteXScale) {
						var scale = bodySprite.scale;
						scale.x = spriteXScale;
						bodySprite.scale = scale;
					}
				}
			}
		}
		else {
			if (smoothDir.x > 0) {
				if (bodySprite.scale.x != spriteXScale) {
					var scale = bodySprite.scale;
					scale.x = spriteXScale;
					bodySprite.scale = scale;
				}
			}
			else {
				if (smoothDir.x < 0) {
					if (!(bodySprite.scale.x == -spriteXScale)) {
						var scale = bodySprite.scale;
						scale.x = -spriteXScale;
						bodySprite.scale = scale;
					}
				}
			}
		}
		// agent speed and animation
		if (agentVelMag > 0) {
			if (smoothDir.z > 0) {
				bodyAnim.Play("walk back");
			}
			else {
				bodyAnim.Play("walk");
			}
			// Playback rate follows speed: speed 2 with animSpeed 3 gives 6 fps.
			bodyAnim.ClipFps = agentVelMag * animSpeed;
		}
		else {
			bodyAnim.Play("idle");
			bodyAnim.ClipFps = 0;
		}
	}
	
	public override IEnumerator Stun(float t) {
		stun = true;
		knockedOver = true;
		var start = Time.time;
		while (Time.time - start < t) {
			yield return null;
		}
		knockedOver = false;
		stun = false;
	}
	
	public override IEnumerator WalkAnimLoop() {
		return UnityRuntimeServices.EmptyEnumerator;
	}
	public override IEnumerator EyesLoop() {
		return UnityRuntimeServices.EmptyEnumerator;
	}
	public override void RandomBadSpeech() {}
}
