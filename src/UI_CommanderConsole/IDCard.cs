/*
 * Animates an ID card in each time it is enabled. The card starts tilted and below a fixed pose,
 * and its position and rotation ease into that pose. Any key press hides it. The static openFrame
 * holds the last frame in which the card updated.
 */
using UnityEngine;

[System.Serializable]
public class IDCard : MonoBehaviour
{
    private Vector3 startPos = new Vector3(0, 0, -10.5f);
    private Quaternion startRot = Quaternion.identity;
    [System.NonSerialized] public static int openFrame;

    public void OnEnable()
    {
        // The card starts 5 units below its resting spot and turned 45 degrees about the forward
        // axis.
        transform.position = startPos - Vector3.up * 5;
        transform.rotation = startRot;

        transform.Rotate(Vector3.forward * 45);
    }

    public void OnDisable()
    {
        gameObject.SetActive(false);
    }

    public void Update()
    {
        // This is set before the key check, so the frame in which the card closes is still
        // recorded.
        openFrame = Time.frameCount;

        if (Input.anyKeyDown) gameObject.SetActive(false);

        transform.position = Vector3.Lerp(transform.position, startPos, Time.deltaTime * 8);
        transform.rotation = Quaternion.Lerp(transform.rotation, startRot, Time.deltaTime * 8);
    }
}
