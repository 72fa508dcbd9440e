/*
 * Drives a tk2d progress bar as a slider from mouse drags or gamepad input, and fades its label
 * between two colours according to the highlight state. With the mouse, a press that starts inside
 * the collider sets clicked, and while the button is held the bar value follows the pointer's x
 * position across the collider bounds. While highlighted, the left stick moves the value by 0.01
 * per frame and D-pad presses move it by 0.1. Outside gamepad mode, hover events send messages up
 * to parent objects.
 */
using UnityEngine;
using InControl;

[System.Serializable]
public class SliderBar : MonoBehaviour {

	private tk2dUIProgressBar progressBar;
	private Collider col;
	private bool clicked = false;
	private bool highlighted = false;

    public tk2dTextMesh text;
    private Color highlightTextColour = new Color(1.0f, 0.729f, 0.121f);
    public Color normalTextColour = Color.white;

    private tk2dUIItem uiitem;

	public virtual void Awake () {
        col = (Collider)GetComponent(typeof(Collider));
		progressBar = (tk2dUIProgressBar)GetComponent(typeof(tk2dUIProgressBar));
        uiitem = (tk2dUIItem)GetComponent(typeof(tk2dUIItem));
        // Adds a tk2dUIItem when none exists, so OnEnable, which runs after Awake, can still
        // subscribe to hover events.
        if (!uiitem)
            uiitem = (tk2dUIItem)gameObject.AddComponent(typeof(tk2dUIItem));
        uiitem.isHoverEnabled = true;
	}

    public virtual void OnEnable()
    {
        uiitem.OnHoverOver += OnHoverOver;
        uiitem.OnHoverOut += OnHoverOut;
    }

    public virtual void OnDisable()
    {
        uiitem.OnHoverOver -= OnHoverOver;
        uiitem.OnHoverOut -= OnHoverOut;
    }

	public virtual void Update () {

        if (InputUtility.disableInput)
            return;

        if (!InputUtility.gamepadMode)
		{
		    CheckBounds();

		    if (Input.GetMouseButton(0) && clicked)
			{
				Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
				// Maps the pointer's x position to a 0..1 fraction of the collider width: with
				// bounds 2..6 and the pointer at 5, the value is 0.75.
				progressBar.Value = (ray.origin.x - col.bounds.min.x) / (col.bounds.max.x - col.bounds.min.x);
			} 
		}

        if(highlighted)
        {
            // Lerping by 0.1 each frame moves the colour a tenth of the remaining distance, so the
            // change eases in over several frames.
            text.color = Color.Lerp(text.color, highlightTextColour, 0.1f);

            if(CurrentXboxUser.GetActiveDevice().LeftStickX.Value > 0)
                progressBar.Value = progressBar.Value+0.01f;
            else if(CurrentXboxUser.GetActiveDevice().LeftStickX.Value < 0)
                progressBar.Value = progressBar.Value-0.01f;

            if(CurrentXboxUser.GetActiveDevice().DPadRight.WasPressed)
                progressBar.Value = progressBar.Value+0.1f;
            else if(CurrentXboxUser.GetActiveDevice().DPadLeft.WasPressed)
                progressBar.Value = progressBar.Value-0.1f;
        }
        else
            text.color = Color.Lerp(text.color, normalTextColour, 0.1f);
	}

	public virtual void CheckBounds () {

		if(Input.GetMouseButtonDown(0))
		{
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			if (col.bounds.IntersectRay(ray))
			{
				clicked = true;
			} 
			else
			{
				clicked = false;
			}	
		} 
		else if(!Input.GetMouseButton(0))
		{
			clicked = false;
		}
	}

	public virtual void Highlight () {
		highlighted = true;
	}

	public virtual void Unhighlight () {
		highlighted = false;
	}

    public virtual void OnHoverOver() {
        if (!InputUtility.gamepadMode)
            SendMessageUpwards("HighlightButton", gameObject);
    }

    public virtual void OnHoverOut() {
        if (!InputUtility.gamepadMode) {
            Unhighlight();
            SendMessageUpwards("UnhighlightAll");
        }
    }

	public virtual void OnClick () {
	}

}
