/*
 * Once enabled, waits life seconds and then hands its object to CacheManager's pool; disabling the
 * object cancels the wait.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class CacheAfter : MonoBehaviour {
    public float life = 3;

    public virtual void OnEnable() {
        StartCoroutine("Delay");
    }

    public virtual void OnDisable() {
        StopCoroutine("Delay");
    }

    public virtual IEnumerator Delay() {
        yield return new WaitForSeconds(life);
        CacheManager.Cache(gameObject);
    }
}
