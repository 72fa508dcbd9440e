/*
 * Mirrors the number of saved people into the objective counter. The target is set once, when the
 * loop starts, to the number of objects tagged People. Each frame the counter follows
 * PeopleController.peopleSaved.Count. The loop never exits, so completion can be won and lost
 * again as that count changes.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class ObjectivePeople : Objective
{
    [System.NonSerialized]
    public static int peopleTarget = 5;

    public int current;

    private Color startColour;

    public override IEnumerator UpdateLoop()
    {
        peopleTarget = GameObject.FindGameObjectsWithTag("People").Length;
        text.text = current + "/" + peopleTarget;
        text.Commit();
        // The colour is kept so it can be restored when the count falls back below the target.
        startColour = text.color;

        while (true)
        {
            yield return null;

            if(current != PeopleController.peopleSaved.Count)
            {
                current = PeopleController.peopleSaved.Count;
                text.text = current + "/" + peopleTarget;

                SendMessageUpwards("ShowWindow", 2);

                // The test is for equality, so a count above the target shows as not complete.
                if (current == peopleTarget)
                {
                    complete = true;
                    text.color = successColour;
                }
                else
                {
                    complete = false;
                    text.color = startColour;
                }

                text.Commit();
            }
        }
    }
}
