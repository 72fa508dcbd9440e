/*
 * Moves a top-down camera rig over the map grid from several sources: mouse edge scrolling and
 * middle-button drag, the gamepad right stick, easing toward a focus point, or following the
 * player. Start waits one frame, reads the GridManager sizes into four bounds, puts the rig at the
 * HQ with y set to zero, and finds the object tagged Commander. Each LateUpdate runs the three
 * input handlers unless time is paused or input is disabled. It then eases 10% toward focusTarget,
 * or toward the player when trackPlayer is set, and ends with CheckBounds. A zero focusTarget
 * means no focus, and lastSetFocus keeps input handlers from clearing a focus set during the same
 * frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using InControl;
using UnityEngine;

[Serializable]
public class MoveCamera : MonoBehaviour
{
	/// <summary>
	/// Corner markers read by CheckBounds: upperLeft is tested against the left and top bounds,
	/// lowerRight against the right and bottom bounds.
	/// </summary>
	public Transform upperLeft;
	public Transform lowerRight;
	/// <summary>
	/// World units moved per frame by edge scrolling; the right stick scales it by the stick value.
	/// </summary>
	private float scrollSpeed = 1.0f;
	/// <summary>
	/// Set in Start from grid size, e.g. gridWidth 2 and mapSizeX 20 give leftBound 1 and
	/// rightBound 2 * 18.5 = 37.
	/// </summary>
	private float leftBound;
	private float rightBound;
	private float topBound;
	private float bottomBound;
	private Transform player;
	public Vector3 focusTarget = new Vector3(0f, 0f, 0f);
	/// <summary>
	/// Frame number of the last FocusOnTarget call; -1 matches no frame, so nothing is protected
	/// before the first focus.
	/// </summary>
	private int lastSetFocus = -1;
	public bool trackPlayer = true;
	private Transform placementIcon;
	/// <summary>
	/// lastPos is last frame's mouse position; mouseDelta is the drag velocity, which decays each
	/// frame.
	/// </summary>
	private Vector2 lastPos;
	private Vector2 mouseDelta;

	public IEnumerator Start()
	{
		TurretManager tm = null;
		// Clearing the selected turret stops GamepadLook from following the placement icon
		// straight away.
		TurretManager.currentTurret = -1;
		
		GameObject gm = GameObject.FindGameObjectWithTag("GameController");
		if (gm)
		tm = (TurretManager) gm.GetComponent(typeof(TurretManager));
		if (tm)
		placementIcon = tm.placementIcon.transform;

		// The grid values are read only after this one-frame yield, so values assigned during that
		// first frame are used.
		yield return null;

		rightBound = GridManager.gridWidth * (GridManager.mapSizeX - 1.5f);
		topBound = GridManager.gridHeight * (GridManager.mapSizeY - 1.5f);
		leftBound = GridManager.gridWidth * 0.5f;
		bottomBound = GridManager.gridHeight * 0.5f;
		
		GameObject hq = GameObject.Find("HQ");
		if (hq) {
			transform.position = hq.transform.position;
			transform.position = new Vector3(transform.position.x, 0, transform.position.z);
		}

		player = GameObject.FindGameObjectWithTag("Commander").transform;
	}

	public void LateUpdate()
	{
		// A timeScale of zero or less counts as paused; the easing and bounds below still run.
		if (!(Time.timeScale <= 0) && !InputUtility.disableInput) {
			WalkInput();
			MouseLook();
			GamepadLook();
		}
		
		// Because zero is the no-focus marker, a focus point exactly at the world origin behaves
		// like no focus.
		if (focusTarget != new Vector3(0f, 0f, 0f))
		transform.position = Vector3.Lerp(transform.position, focusTarget, 0.1f);
		else if (trackPlayer && player)
		transform.position = Vector3.Lerp(transform.position, player.position, 0.1f);

		// Runs after every movement source, so it acts on this frame's final position.
		CheckBounds();
	}

	/// <summary>
	/// Left stick movement, or a fresh bumper or trigger press, makes the camera follow the player
	/// again, unless a focus was set this frame or the commander is rotating a turret.
	/// </summary>
	public virtual void WalkInput()
	{
		InputDevice inputDevice = CurrentXboxUser.GetActiveDevice();
		if (inputDevice.LeftStickX.IsPressed ||
		    inputDevice.LeftStickY.IsPressed ||
		    inputDevice.RightBumper.WasPressed ||
		    inputDevice.RightTrigger.WasPressed)
			if (lastSetFocus != Time.frameCount && !Commander.GetRotatingTurret()) {
				trackPlayer = true;
				focusTarget = new Vector3(0f, 0f, 0f);
			}
	}

	/// <summary>
	/// Drag works with inertia. Say a middle-drag moves the mouse 50 px: mouseDelta becomes 4. On
	/// the next frame it decays to 3.2 before the x/z subtraction, then 2.56, and so on.
	/// </summary>
	public virtual void MouseLook()
	{			
		if (InputUtility.gamepadMode)
		return;

		if (!InputUtility.gamepadMode) {
			mouseDelta = Vector2.Lerp(mouseDelta, Vector2.zero, 0.2f);
            transform.position = new Vector3(transform.position.x - mouseDelta.x, transform.position.y, transform.position.z - mouseDelta.y);
		}

		if (!InputUtility.gamepadMode && Input.GetMouseButton(2)) {
			mouseDelta = (Vector2) Input.mousePosition - lastPos;
			mouseDelta *= 0.08f;
			if (lastSetFocus != Time.frameCount) {
				focusTarget = new Vector3(0f, 0f, 0f);
			}
			trackPlayer = false;
		}
		else if (!InputUtility.gamepadMode)
		{
			// A cursor within one pixel of a screen edge pans scrollSpeed per frame. It is clamped
			// to the bounds plus a 10-unit margin, forces y to 0, and zeroes mouseDelta so drag
			// inertia stops.
			if (Input.mousePosition.x >= Screen.width - 1) {
				float xPos = Mathf.Clamp(transform.position.x + scrollSpeed, leftBound - 10, rightBound + 10);
				transform.position = new Vector3(xPos, 0f, transform.position.z);
				if (lastSetFocus != Time.frameCount) {
					focusTarget = new Vector3(0f, 0f, 0f);
				}
				trackPlayer = false;
				mouseDelta = Vector2.zero;
			}
			if (Input.mousePosition.x <= 1) {
				float xPos = Mathf.Clamp(transform.position.x - scrollSpeed, leftBound - 10, rightBound + 10);
				transform.position = new Vector3(xPos, 0f, transform.position.z);
				if (lastSetFocus != Time.frameCount) {
					focusTarget = new Vector3(0f, 0f, 0f);
				}
				trackPlayer = false;
				mouseDelta = Vector2.zero;
			}
			if (Input.mousePosition.y >= Screen.height - 1) {
				float zPos = Mathf.Clamp(transform.position.z + scrollSpeed, bottomBound - 10, topBound + 10);
				transform.position = new Vector3(transform.position.x, 0f, zPos);
				if (lastSetFocus != Time.frameCount) {
					focusTarget = new Vector3(0f, 0f, 0f);
				}
				trackPlayer = false;
				mouseDelta = Vector2.zero;
			}
			if (Input.mousePosition.y <= 1) {
				float zPos = Mathf.Clamp(transform.position.z - scrollSpeed, bottomBound - 10, topBound + 10);
				transform.position = new Vector3(transform.position.x, 0f, zPos);
				if (lastSetFocus != Time.frameCount) {
					focusTarget = new Vector3(0f, 0f, 0f);
				}
				trackPlayer = false;
				mouseDelta = Vector2.zero;
			}
		}
		// Updated on every mouse-mode frame, so a drag delta is always one frame's movement.
		lastPos = Input.mousePosition;
	}

	/// <summary>
	/// In gamepad mode, having a turret selected makes the camera ease toward the placement icon;
	/// otherwise the right stick pans the camera.
	/// </summary>
	public virtual void GamepadLook()
	{
		if (!InputUtility.gamepadMode)
		return;

		InputDevice inputDevice = CurrentXboxUser.GetActiveDevice();
		// The frame check lets a FocusOnTarget call made this frame win over the icon.
		if (TurretManager.currentTurret >= 0 && placementIcon && lastSetFocus != Time.frameCount) {
			Vector3 newPos = placementIcon.position;
			newPos.y = 0;
			transform.position = Vector3.Lerp(transform.position, newPos, 0.1f);
			trackPlayer = false;
			focusTarget = new Vector3(0f, 0f, 0f);
		}
		else {
			if (inputDevice.RightStickX.IsPressed) {
				float xPos = Mathf.Clamp(transform.position.x + scrollSpeed * inputDevice.RightStickX.Value, leftBound - 10, rightBound + 10);
				transform.position = new Vector3(xPos, 0f, transform.position.z);
				if (lastSetFocus != Time.frameCount) {
					focusTarget = new Vector3(0f, 0f, 0f);
				}
				trackPlayer = false;
			}
			if (inputDevice.RightStickY.IsPressed) {
				float zPos = Mathf.Clamp(transform.position.z + scrollSpeed * inputDevice.RightStickY.Value, bottomBound - 10, topBound + 10);
				transform.position = new Vector3(transform.position.x, 0f, zPos);
				if (lastSetFocus != Time.frameCount) {
					focusTarget = new Vector3(0f, 0f, 0f);
				}
				trackPlayer = false;
			}
		}
		
	}

	/// <summary>
	/// Corner overshoot past the bounds is squared, keeping its sign, and scaled by 0.02 for a soft
	/// push, followed by a hard clamp. Example: upperLeft.x -2 with leftBound 1 gives changeX -3,
	/// xPush -9, so x rises by 0.18.
	/// </summary>
	public virtual void CheckBounds()
	{
		float changeX = 0f;
		float changeZ = 0f;
		
		if (upperLeft.position.x < leftBound)
		changeX += upperLeft.position.x - leftBound;

		if (lowerRight.position.x > rightBound)
		changeX += lowerRight.position.x - rightBound;

		if (upperLeft.position.z > topBound)
		changeZ += upperLeft.position.z - topBound;

		if (lowerRight.position.z < bottomBound)
		changeZ += lowerRight.position.z - bottomBound;

		float xPush = changeX*changeX;
		if (changeX < 0)
		xPush *= -1;
		
		float zPush = changeZ*changeZ;
		if (changeZ < 0)
		zPush *= -1;
		
		transform.position = transform.position - new Vector3(xPush, 0f, zPush) * 0.02f;

		float xPos = Mathf.Clamp(transform.position.x, leftBound - 10, rightBound + 10);
		transform.position = new Vector3(xPos, 0f, transform.position.z);

		float zPos = Mathf.Clamp(transform.position.z, bottomBound - 10, topBound + 10);
		transform.position = new Vector3(transform.position.x, 0f, zPos);
	}

	/// <summary>
	/// Records the frame so input handlers leave this focus alone until the next frame; y is
	/// flattened to the ground plane.
	/// </summary>
	public virtual void FocusOnTarget(Transform t)
	{
		trackPlayer = false;
		lastSetFocus = Time.frameCount;

		focusTarget = t.position;
		focusTarget.y = 0;
	}

	/// <summary>
	/// Offsets x by sin(time*100) * amount * 0.5 each frame while amount drops by deltaTime, so the
	/// shake lasts about amount seconds and fades linearly.
	/// </summary>
	public virtual IEnumerator CameraShake(float amount)
	{
		while (amount > 0)
		{
			float shakeX = transform.position.x + Mathf.Sin(Time.time * 100) * amount * 0.5f;
			transform.position = new Vector3(shakeX, transform.position.y, transform.position.z);
			amount -= Time.deltaTime;
			yield return null;
		}
	}
}
