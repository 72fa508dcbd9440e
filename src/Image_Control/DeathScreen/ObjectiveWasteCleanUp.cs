/*
 * Copies cleanUPPerson.wasteCleanedUp into the counter each frame and shows the window for two
 * seconds whenever it changes. On reaching target it clamps the count, marks the objective
 * complete and stops, so later cleanups no longer update the text.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class ObjectiveWasteCleanUp : Objective
{
    public int current;
    public int target = 20;
    public WasteCleanUpPeople cleanUPPerson;

    public override IEnumerator UpdateLoop()
    {
        text.text = current + "/" + target;

        while(true)
        {
            yield return null;

            if (current != cleanUPPerson.wasteCleanedUp)
            {
                current = cleanUPPerson.wasteCleanedUp;

                SendMessageUpwards("ShowWindow", 2);

                // With 23 pieces cleaned against a target of 20, the text reads 20/20.
                if (current >= target)
                {
                    current = target;
                    text.text = current + "/" + target;
                    complete = true;
                    text.color = successColour;
                    break;
                }

                text.text = current + "/" + target;
            }
        }
    }
}
