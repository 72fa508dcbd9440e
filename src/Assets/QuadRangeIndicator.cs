[System.Serializable]
public class QuadRangeIndicator : UnityEngine.MonoBehaviour
{
    public virtual void Show()
    {
        gameObject.SetActive(true);
    }

    public virtual void Hide()
    {
        gameObject.SetActive(false);
    }

    // the square spans the range on each side of the turret
    public virtual void SetRange(float range)
    {
        float size = range * 2;
        transform.localScale = new UnityEngine.Vector3(size, size, size);
    }
}
