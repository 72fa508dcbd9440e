/*
 * Drives the sliding objectives panel, which is parented under the HUD's upper-right anchor, and
 * tallies completed missions. Update eases the panel's local x toward target each frame. SlideOut
 * and SlideIn set target to outPos or inPos and flip the arrow. Mouse hover, the gamepad Action3
 * button and the AutoSlide timer started by ShowWindow all decide which of the two it is.
 * Objectives register through AddMission, and Update recounts finished ones into the static
 * missionsComplete every frame.
 */
using System.Collections;
using System.Collections.Generic;
using InControl;
using UnityEngine;

[System.Serializable]
public class ObjectivesController : MonoBehaviour
{
    public float outPos = -7.12f;
    public float inPos;
    public Transform buttonArrow;
    public tk2dUIItem buttonUI;

    private float target;
    private bool isRunning;

    [System.NonSerialized]
    public static int totalMissions;

    [System.NonSerialized]
    public static int missionsComplete;

    public List<Objective> missions;

    public void Awake()
    {
        // The counters are static, so they are cleared here rather than kept from an earlier
        // panel.
        totalMissions = 0;
        missionsComplete = 0;

        missions = new List<Objective>();

        transform.parent = GameObject.Find("MainCamera/HUDCamera/HUD/Anchor (UpperRight)").transform;
        transform.localPosition = Vector3.zero;
    }

    public void OnEnable()
    {
        buttonUI.OnHoverOver += HoverOver;
        buttonUI.OnHoverOut += HoverOut;
    }

    public void OnDisable()
    {
        buttonUI.OnHoverOver -= HoverOver;
        buttonUI.OnHoverOut -= HoverOut;
    }

    public void Update()
    {
        var inputDevice = CurrentXboxUser.GetActiveDevice();

        // A fraction of deltaTime times 6 gives an ease-out: at 60 frames per second the panel
        // covers about a tenth of the remaining gap each frame.
        float desiredPos = Mathf.Lerp(transform.localPosition.x, target, Time.deltaTime * 6);

        transform.localPosition = new Vector3(desiredPos, transform.localPosition.y, transform.localPosition.z);

        if (InputUtility.gamepadMode)
        {
            // Holding Action3 keeps the panel out and cancels any timed slide. When it is released
            // the panel slides back in, unless AutoSlide is still counting down.
            if (inputDevice.Action3.IsPressed && Time.timeScale > 0 && !InputUtility.disableInput)
            {
                SlideOut();
                // Stopping by name matches the StartCoroutine("AutoSlide") call, which also starts
                // it by name.
                StopCoroutine("AutoSlide");
                isRunning = false;
            }
            else
            {
                //auto slide in
                if (!isRunning) SlideIn();
            }
        }

        // The tally is rebuilt from zero every frame, so an objective that loses completion is no
        // longer counted.
        missionsComplete = 0;

        for (int i = 0; i < missions.Count; i++)
        {
            if (missions[i].complete)
                missionsComplete++;
        }
    }

    public void AddMission(Objective o)
    {
        totalMissions++;
        missions.Add(o);
    }

    public void ShowWindow(float t)
    {
        StopCoroutine("AutoSlide");
        // Restarting the timer means repeated calls keep the panel out for t seconds after the
        // latest call.
        StartCoroutine("AutoSlide", t);
    }

    public IEnumerator AutoSlide(float t)
    {
        //slide out
        SlideOut();

        isRunning = true;

        yield return new WaitForSeconds(t);

        isRunning = false;

        //slide in
        SlideIn();
    }

    public void HoverOver()
    {
        // In gamepad mode, Update alone decides the panel position.
        if (InputUtility.gamepadMode) return;

        SlideOut();
    }

    public void HoverOut()
    {
        if (InputUtility.gamepadMode) return;

        SlideIn();
    }

    public void SlideOut()
    {
        target = outPos;

        // A y scale of -1 mirrors the arrow while the panel is out.
        buttonArrow.localScale = new Vector3(buttonArrow.localScale.x, -1, buttonArrow.localScale.z);
    }

    public void SlideIn()
    {
        target = inPos;

        buttonArrow.localScale = new Vector3(buttonArrow.localScale.x, 1, buttonArrow.localScale.z);
    }
}
