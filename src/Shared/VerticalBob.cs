/*
 * Moves the object back and forth around its starting local position along bobHeight. With the
 * defaults it swings between z minus 1 and plus 1, one cycle about every 3.14 seconds.
 */
using UnityEngine;

[System.Serializable]
public class VerticalBob : MonoBehaviour
{
    public Vector3 bobHeight = new Vector3(0, 0, 1);
    public float bobSpeed = 2f;

    private Vector3 startPos;

    private Transform myTransform;

    public void Start()
    {
        myTransform = transform;
        startPos = myTransform.localPosition;
    }

    public void Update()
    {
        myTransform.localPosition = startPos + Mathf.Sin(Time.time * bobSpeed) * bobHeight;
    }
}
