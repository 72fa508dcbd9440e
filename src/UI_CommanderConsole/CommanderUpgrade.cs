/*
 * Handles one purchasable upgrade button. Its saved value under upgradeCode is 0 when the upgrade
 * is new, 1 once it has been seen and 2 once it is bought. Awake reads that value and the science
 * point balance to set the icons and cost text, and flags the category as new when the upgrade is
 * affordable and not bought. Clicked spends the points and saves the bought state. Highlight shows
 * a scrolling description and marks the upgrade seen. Update scrolls that description and colours
 * the cost by whether it can be afforded.
 */
using UnityEngine;

[System.Serializable]
public class CommanderUpgrade : MonoBehaviour
{
    public string upgradeCode;
    public GameObject highlight;
    public GameObject greyIcon;
    public GameObject goldIcon;
    public tk2dTextMesh costText;
    public int cost;

    public GameObject newIcon;
    public tk2dTextMesh description;

    private string descriptionString;

    private tk2dUIItem uiItem;
    private UpgradeState state;
    private bool isHighlighted;

    private Vector2 bounds;
    private float desOffset;

    public CategoryNew catNewIcon;

    public void Awake()
    {
        // The item is fetched in Awake so it is ready when OnEnable subscribes to its events.
        uiItem = (tk2dUIItem)GetComponent(typeof(tk2dUIItem));
        uiItem.isHoverEnabled = true;

        int currentSP = MyPlayerPrefs.GetInt("sciencePoints", 0);
        descriptionString = Language.GetText("Lab." + upgradeCode);

        int savedState = MyPlayerPrefs.GetInt(upgradeCode, 0);

        // A saved value other than 0, 1 or 2 leaves the state at its default and the icons
        // untouched.
        if(savedState == 0)
        {
            state = UpgradeState.New;
            greyIcon.SetActive(true);
            goldIcon.SetActive(false);
            // The new marker appears only if the current balance covers the cost.
            newIcon.SetActive(currentSP >= cost);
            costText.text = cost + "sp";
        }
        else if(savedState == 1)
        {
            state = UpgradeState.Seen;
            greyIcon.SetActive(true);
            goldIcon.SetActive(false);
            newIcon.SetActive(currentSP >= cost);
            costText.text = cost + "sp";
        }
        else if(savedState == 2)
        {
            state = UpgradeState.Bought;
            greyIcon.SetActive(false);
            goldIcon.SetActive(true);
            newIcon.SetActive(false);
            costText.text = string.Empty;
        }

        if (state != UpgradeState.Bought && currentSP >= cost && catNewIcon)
        {
            catNewIcon.ShowNew();
        }
    }

    public void OnEnable()
    {
        if (uiItem)
        {
            uiItem.OnDown += Clicked;
            uiItem.OnHoverOver += OnHoverOver;
        }
    }

    public void OnDisable()
    {
        if (uiItem)
        {
            uiItem.OnDown -= Clicked;
            uiItem.OnHoverOver -= OnHoverOver;
        }
    }

    public void Update()
    {
        if (isHighlighted)
        {
            // desOffset falls by one unit per second. The clamp holds the text at 0 while
            // desOffset is between 1 and 0, so the text pauses for about a second before scrolling
            // left.
            desOffset -= Time.deltaTime;

            description.transform.localPosition = new Vector3(Mathf.Clamp(desOffset, -2000, 0),description.transform.localPosition.y,description.transform.localPosition.z);

            // Once the text has scrolled past its own width, desOffset is put back to 1, which
            // restarts the pause-then-scroll cycle.
            if (desOffset < -bounds.x) desOffset = 1;
        }

        if (state != UpgradeState.Bought)
        {
            if (MyPlayerPrefs.GetInt("sciencePoints", 0) >= cost)
            {
                // The cost turns orange when affordable and red when not, checked against the
                // saved balance every frame.
                costText.color = new Color(1.0f, 0.6313726f, 0.03137255f, 1.0f);
            }
            else
            {
                costText.color = Color.red;
            }
        }
    }

    public void Clicked()
    {
        if (state == UpgradeState.Bought) return;

        int currentSP = MyPlayerPrefs.GetInt("sciencePoints", 0);

        if (currentSP >= cost)
        {
            state = UpgradeState.Bought;
            ((ResearchScreen)Camera.main.GetComponent(typeof(ResearchScreen))).PurchaseEffect(transform.position);
            
            // The balance minus the cost is saved: with 50 points and a cost of 30, 20 are left.
            MyPlayerPrefs.SetInt("sciencePoints", currentSP - cost);
            newIcon.SetActive(false);

            MyPlayerPrefs.SetInt(upgradeCode, 2);
            greyIcon.SetActive(false);
            goldIcon.SetActive(true);
            costText.text = string.Empty;
        }
    }

    public void Highlight()
    {
        isHighlighted = true;
        highlight.SetActive(true);
        newIcon.SetActive(false);

        description.text = descriptionString;
        description.transform.localPosition = new Vector3(0,description.transform.localPosition.y,description.transform.localPosition.z);
        // The x of the measured size is the text width, which sets how far the description scrolls
        // before wrapping.
        bounds = description.GetMeshDimensionsForString(descriptionString);
        desOffset = 1;

        // The value is only raised from 0 to 1, so a bought upgrade's 2 is never overwritten.
        if (MyPlayerPrefs.GetInt(upgradeCode, 0) == 0)
        {
            MyPlayerPrefs.SetInt(upgradeCode, 1);
        }
    }

    public void Unhighlight()
    {
        isHighlighted = false;
        highlight.SetActive(false);
    }

    public void OnClick()
    {
        //needed so you can press enter too
        Clicked();
    }

    public void OnHoverOver()
    {
        SendMessageUpwards("HighlightButton", gameObject);
    }
}
