/*
 * Drives one bestiary entry. At start it reads the integer saved under kaijuID and shows the entry
 * as new (1), seen (2) or locked (any other value) by toggling the lock, new-icon and sprite
 * objects and setting the name text. Clicking an unlocked entry marks it seen, hides the new icon,
 * opens its data card and saves 2, so later loads show it as seen. Hovering only asks an ancestor,
 * via HighlightButton, to highlight this object.
 */
using UnityEngine;

public class LabBestiary : MonoBehaviour
{
    public GameObject lockIcon;
    public GameObject kaijuSprite;
    public string kaijuID;
    public GameObject newIcon;
    public GameObject highlight;
    public GameObject kaijuDataCard;
    public tk2dTextMesh nameText;
    public string nameID;
	public DatabaseState state;

    private tk2dUIItem uiitem;
	public CategoryNew catNewIcon;

    void OnEnable()
    {
        // Subscriptions made here are removed in OnDisable, so a disabled entry ignores input;
        // without a tk2dUIItem the entry never reacts.
        uiitem = GetComponent(typeof(tk2dUIItem)) as tk2dUIItem;
        if (uiitem)
        {
            uiitem.OnClick += OnClick;
            uiitem.OnHoverOver += OnHoverOver;
            uiitem.isHoverEnabled = true;
        }
    }

    void OnDisable()
    {
        if (uiitem)
        {
            uiitem.OnClick -= OnClick;
            uiitem.OnHoverOver -= OnHoverOver;
        }
    }

    void Start()
    {
        if (MyPlayerPrefs.GetInt(kaijuID) == 1)
        {
			ShowNew();
		}
        else if (MyPlayerPrefs.GetInt(kaijuID) == 2)
        {
			Show();
		}
        else
        {
			Hide();
		}
    }

    void ShowNew()
    {
        if (catNewIcon) catNewIcon.ShowNew();
        state = DatabaseState.New;
        newIcon.SetActive(true);
        lockIcon.SetActive(false);
        nameText.text = Language.GetText(nameID);
    }

    void Show()
    {
        state = DatabaseState.Seen;
        kaijuSprite.SetActive(true);
        lockIcon.SetActive(false);
        newIcon.SetActive(false);
        nameText.text = Language.GetText(nameID);
    }

    void Hide()
    {
        state = DatabaseState.Locked;
        kaijuSprite.SetActive(false);
        lockIcon.SetActive(true);
        newIcon.SetActive(false);
        nameText.text = Language.GetText("Map.Locked");
        // Lets an ancestor such as KaijuAchievement learn that some entry is still locked; no
        // error if nothing receives it.
        SendMessageUpwards("KaijuLocked", SendMessageOptions.DontRequireReceiver);
    }

    void Clicked()
    {
        // Locked entries ignore clicks, so their data card never opens.
        if (state == DatabaseState.Locked) { return; }
        state = DatabaseState.Seen;
        newIcon.SetActive(false);
        kaijuDataCard.SetActive(true);
        MyPlayerPrefs.SetInt(kaijuID, 2);
    }

    void Highlight()
    {
        highlight.SetActive(true);
    }

    void Unhighlight()
    {
        highlight.SetActive(false);
    }

    public void OnClick()
    {
        Clicked();
    }

    public void OnHoverOver()
    {
        SendMessageUpwards("HighlightButton", gameObject);
    }
}
