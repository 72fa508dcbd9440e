/// <summary>
/// Floating combat text: a Set method fills the tk2d text, colour and size, records the start time
/// and position, and restarts UpdateLoop. UpdateLoop waits five frames, then fades the number while
/// it drifts along +z, and after two seconds hands the object to CacheManager.Cache. GameController
/// spawns these through CacheManager.Instantiate.
/// </summary>
[System.Serializable]
public class DamageNumber : UnityEngine.MonoBehaviour
{
    public tk2dTextMesh text;
    public float scaleMin;
    public float scaleMax;
    public float damageScale;
    public float damage;

    private UnityEngine.Vector3 vel;
    private UnityEngine.Vector3 startPos;
    private float startTime;

    /// <summary>
    /// Defaults only; values serialized on the prefab replace them.
    /// </summary>
    public DamageNumber()
    {
        scaleMin = 0.3f;
        scaleMax = 0.6f;
        damageScale = 0.1f;
    }

    public virtual void SetSpending(float damage, UnityEngine.Color colour)
    {
        this.damage = damage;
        text.text = damage.ToString();
        text.color = colour;
        text.scale = UnityEngine.Vector3.one * scaleMax;
        vel = new UnityEngine.Vector3(0, 0, 6);
        startTime = UnityEngine.Time.time;
        startPos = transform.position;
        
        // Stopping before starting makes a reused number restart its timer rather than run two
        // loops. Both calls must use the name, because StopCoroutine(string) only stops coroutines
        // that were started by name.
        StopCoroutine("UpdateLoop");
        StartCoroutine("UpdateLoop");
    }

    public virtual void SetDamage(float damage, UnityEngine.Color colour)
    {
        this.damage = damage;
        // Shows damage × 100 rounded up, so 0.123 shows 13. Size is damage × 0.1 clamped to
        // 0.3–0.6, so 5 gives 0.5, 10 gives 0.6 and a negative value gets 0.3.
        text.text = UnityEngine.Mathf.Ceil(damage * 100).ToString();
        text.color = colour;
        text.scale = UnityEngine.Vector3.one * UnityEngine.Mathf.Clamp(damage * damageScale, scaleMin, scaleMax);
        vel = new UnityEngine.Vector3(0, 0, 6);
        startTime = UnityEngine.Time.time;
        startPos = transform.position;
        
        StopCoroutine("UpdateLoop");
        StartCoroutine("UpdateLoop");
    }

    public virtual void SetDamage(float damage, UnityEngine.Color colour, UnityEngine.Vector3 pos)
    {
        this.damage = damage;
        transform.position = pos;
        text.text = UnityEngine.Mathf.Ceil(damage * 100).ToString();
        text.color = colour;
        text.scale = UnityEngine.Vector3.one * UnityEngine.Mathf.Clamp(UnityEngine.Mathf.Abs(damage * damageScale), scaleMin, scaleMax);
        vel = new UnityEngine.Vector3(0, 0, 6);
        startTime = UnityEngine.Time.time;
        startPos = transform.position;
        
        StopCoroutine("UpdateLoop");
        StartCoroutine("UpdateLoop");
    }

    public virtual System.Collections.IEnumerator UpdateLoop()
    {
        yield return null;
        yield return null;
        yield return null;
        yield return null;
        yield return null;
        
        UnityEngine.Color c = text.color;
        
        while (true)
        {
            // Alpha stays 1 until 0.5 s after the Set call and reaches 0 at 1.5 s. The clock
            // starts at startTime, so the five waited frames count toward it.
            c.a = UnityEngine.Mathf.Clamp01(1.5f - (UnityEngine.Time.time - startTime));
            text.color = c;
            
            if (UnityEngine.Time.time - startTime > 2)
                CleanUp();
            
            transform.position = transform.position + vel * UnityEngine.Time.deltaTime;
            
            yield return null;
        }
    }

    public virtual void CleanUp()
    {
        StopCoroutine("UpdateLoop");
        CacheManager.Cache(gameObject);
    }

    public virtual void Main()
    {
    }
}
