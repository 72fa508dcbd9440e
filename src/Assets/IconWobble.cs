/// <summary>
/// Moves the object on a near-circular path of radius 0.5 around its local origin, one turn about
/// every 1.57 seconds, even in edit mode.
/// </summary>
[UnityEngine.ExecuteInEditMode]
[System.Serializable]
public class IconWobble : UnityEngine.MonoBehaviour
{
    public IconWobble()
    {
    }

    public virtual void Update()
    {
        transform.localPosition = new UnityEngine.Vector3(
            UnityEngine.Mathf.Sin(UnityEngine.Time.time * 4) * 0.5f,
            UnityEngine.Mathf.Sin((UnityEngine.Time.time * 4) + 1.5f) * 0.5f,
            0);
    }

    public virtual void Main()
    {
    }
}
