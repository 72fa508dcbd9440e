/*
 * Shows the saved science point total in a box. ShowSciencePointsWindow reloads the total and
 * starts SlideBox. For two seconds the box eases its local y toward 0, then for two more seconds
 * toward 3, after which it stays where it is.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class SciencePointsHUD : MonoBehaviour
{
    public int sp;
    public tk2dTextMesh text;

    public void Start()
    {
        sp = MyPlayerPrefs.GetInt("sciencePoints", 0);
        text.text = sp.ToString();
    }

    public void ShowSciencePointsWindow()
    {
        sp = MyPlayerPrefs.GetInt("sciencePoints", 0);
        text.text = sp.ToString();

        // Restarting makes the four-second sequence count from the latest call.
        StopCoroutine("SlideBox");
        StartCoroutine("SlideBox");
    }

    public IEnumerator SlideBox()
    {
        float startTime = Time.time;

        while (Time.time - startTime < 2.0f)
        {
            yield return null;

            float desiredPos = Mathf.Lerp(transform.localPosition.y, 0f, Time.deltaTime * 6);
            transform.localPosition = new Vector3(transform.localPosition.x, desiredPos, transform.localPosition.z);
        }

        while (Time.time - startTime < 4.0f)
        {
            yield return null;
            
            // The return leg uses a rate of 5 against 6 on the way in, so the box leaves slightly
            // more slowly than it arrives.
            float desiredPos = Mathf.Lerp(transform.localPosition.y, 3f, Time.deltaTime * 5);
            transform.localPosition = new Vector3(transform.localPosition.x, desiredPos, transform.localPosition.z);
        }
    }
}
