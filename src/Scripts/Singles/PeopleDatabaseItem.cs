/*
 * Fills in one civilian bio card and tracks whether the player has unlocked and viewed it. Awake
 * splits the localized Bio text on underscores into name, job and description, then reads the
 * integer saved under unlockName: 0 locks the card, 1 shows it as new, 2 as seen. Pressing an
 * unlocked card marks it seen, saves 2 and opens its ID card; hovering asks an ancestor to
 * highlight it.
 */
using UnityEngine;

public class PeopleDatabaseItem : MonoBehaviour
{
    public string unlockName;
    public int bioId;
    [System.NonSerialized]
    public DatabaseState state;
    public GameObject locked;
    public GameObject unlocked;
    public GameObject idCard;
    public GameObject newIcon;
    private tk2dUIItem uiItem;
    public GameObject highlight;
    public tk2dTextMesh idNumber;
    public tk2dTextMesh nameLabel;
    public tk2dTextMesh jobLabel;
    public tk2dTextMesh description;
    public int age;
    public tk2dTextMesh ageLabel;
    public string nationality;
    public tk2dTextMesh nationalityLabel;
    public string sex;
    public tk2dTextMesh sexLabel;
	public CategoryNew catNewIcon;

    bool forceUnlocked;
    
    void Awake()
    {
        uiItem = GetComponent(typeof(tk2dUIItem)) as tk2dUIItem;
        uiItem.isHoverEnabled = true;
        // At least three parts are needed, and any parts beyond the third are dropped.
        string[] text = Language.GetText("Bio" + bioId).Split("_"[0]);
        if(text.Length >= 3)
        {
            // D3 pads to three digits, so bioId 7 shows as #007.
            idNumber.text = "#" + bioId.ToString("D3");
            nameLabel.text = text[0];
            jobLabel.text = text[1];
            description.text = text[2];
        }
        else
        {
            Debug.Log("Error reading civ bio: "+bioId);
        }
        ageLabel.text = age.ToString();
        nationalityLabel.text = Language.GetText(nationality);
        sexLabel.text = Language.GetText(sex);

        if (forceUnlocked && Application.isEditor)
        {
            state = DatabaseState.Seen;
            locked.SetActive(false);
            unlocked.SetActive(true);
            idCard.SetActive(false);
            newIcon.SetActive(false);
        }
        else if (MyPlayerPrefs.GetInt(unlockName) == 0)
        {
            state = DatabaseState.Locked;
            locked.SetActive(true);
            unlocked.SetActive(false);
            idCard.SetActive(false);
            newIcon.SetActive(false);
            // Tells an ancestor that some civilian is still locked; no receiver is required.
            SendMessageUpwards("CivLocked", SendMessageOptions.DontRequireReceiver);
        }
        else if (MyPlayerPrefs.GetInt(unlockName) == 1)
        {
            state = DatabaseState.New;
            locked.SetActive(false);
            unlocked.SetActive(true);
            idCard.SetActive(false);
            newIcon.SetActive(true);
            if(catNewIcon) catNewIcon.ShowNew();
        }
        else if (MyPlayerPrefs.GetInt(unlockName) == 2)
        {
            state = DatabaseState.Seen;
            locked.SetActive(false);
            unlocked.SetActive(true);
            idCard.SetActive(false);
            newIcon.SetActive(false);
        }
    }
	
    /// <summary>
    /// Subscribes after Awake has found uiItem; clicks use OnDown, so they fire on press rather
    /// than release.
    /// </summary>
    void OnEnable() 
    {
        if (uiItem)
        {
            uiItem.OnDown += Clicked;
            uiItem.OnHoverOver += OnHoverOver;
        }
    }
    
    void OnDisable()
    {
        if (uiItem)
        {
            uiItem.OnDown -= Clicked;
            uiItem.OnHoverOver -= OnHoverOver;
        }
    }

    void Clicked()
    {
        if (state == DatabaseState.Locked) { return; }
        state = DatabaseState.Seen;
        newIcon.SetActive(false);
        MyPlayerPrefs.SetInt(unlockName, 2);
        idCard.SetActive(true);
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
