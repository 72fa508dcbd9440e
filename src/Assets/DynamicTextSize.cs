/// <summary>
/// Shrinks a tk2d text mesh so its estimated width fits maxWidth, never growing past the x scale it
/// had at Awake. It runs once on the first Update after each enable, or whenever UpdateText is
/// called.
/// </summary>
[System.Serializable]
public class DynamicTextSize : UnityEngine.MonoBehaviour
{
    private tk2dTextMesh text;
    public float maxWidth;
    private float maxX;
    private bool oneTime;
    public bool disableInEnglish;

    public DynamicTextSize()
    {
    }

    public virtual void Awake()
    {
        text = (tk2dTextMesh)GetComponent(typeof(tk2dTextMesh));
        maxX = text.scale.x;
    }

    public virtual void OnEnable()
    {
        oneTime = true;
    }

    public virtual void UpdateText()
    {
        Resize();
    }

    public virtual void Update()
    {
        if (oneTime)
        {
            Resize();
            oneTime = false;
        }
    }

    public virtual void Resize()
    {
        if (disableInEnglish && (Language.language == Language.TextLanguage.English))
            return;
        
        float scale = text.scale.x;
        float width = text.GetEstimatedMeshBoundsForString(text.text).size.x;
        
        // Example: scale 1, width 200 and maxWidth 100 give 0.5, while a narrow string is capped
        // at the Awake scale.
        float scaleMod = maxWidth / width;
        
        text.scale = UnityEngine.Vector3.one * UnityEngine.Mathf.Clamp(scale * scaleMod, 0, maxX);
    }

    public virtual void Main()
    {
    }
}
