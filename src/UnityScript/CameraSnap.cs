using System;
using UnityEngine;

[Serializable]
public class CameraSnap : MonoBehaviour
{
    public Vector3 offSet;

    public virtual void Start()
    {
        transform.parent = Camera.main.transform;
        // Set after parenting, so offSet is measured in the main camera's local space.
        transform.localPosition = offSet;
    }
}
