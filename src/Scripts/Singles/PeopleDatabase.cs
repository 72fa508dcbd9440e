/*
 * Pages through database pages with the bumpers or triggers, keeping only the page at index active
 * and its pip white while the other pips turn gray. Start applies the initial index.
 */
using UnityEngine;
using InControl;

public class PeopleDatabase : MonoBehaviour
{
    public GameObject[] pages;
    public int index = 0;
    public tk2dSprite[] pips;
    public AudioClip moveSound;
    public AudioClip selectSound;

    void Start()
    {
        SetVisible();
    }

    void Update()
    {
        if (Time.timeScale == 0) { return; }
        if (InputUtility.disableInput) return;
        InputDevice device = CurrentXboxUser.GetActiveDevice();
       

            if (device.LeftBumper.WasPressed || device.LeftTrigger.WasPressed)
            {
                BtnBack();
            }

            if (device.RightBumper.WasPressed || device.RightTrigger.WasPressed)
            {
                BtnNext();
            }
       
    }

    void SetVisible()
    {
        for (int i = 0; i < pages.Length; i++)
        {
            // Empty page slots are skipped, leaving their pips unchanged.
            if (!pages[i])
            {
                continue;
            }
            pages[i].SetActive(i == index);
            pips[i].color = i == index ? Color.white : Color.gray;
        }
    }

    void BtnNext()
    {
        // Clamped at both ends, so pressing next on the last page keeps index there yet still
        // refreshes and plays the move sound; with three pages, index 2 stays 2.
        index = Mathf.Clamp(index + 1, 0, pages.Length - 1);
        SetVisible();
        if (moveSound) AudioManager.Play(moveSound);
    }

    void BtnBack()
    {
        index = Mathf.Clamp(index - 1, 0, pages.Length - 1);
        SetVisible();
        if (moveSound) AudioManager.Play(moveSound);
    }
}
