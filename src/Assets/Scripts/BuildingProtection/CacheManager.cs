/*
 * Pools game objects by name so they can be reused instead of being created again. Cache
 * deactivates an object and appends it to the list for its name, creating that list and its
 * name-to-index entry on first use. Instantiate takes the first pooled object for the prefab's
 * name, or makes a fresh copy if none is pooled. Both static entry points create the manager
 * through NewManager when main is missing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class CacheManager : MonoBehaviour {
    private List<List<GameObject>> cachedObjectArray;
    private Hashtable arrayContentIndex;

	[System.NonSerialized]
    public static CacheManager main;

    public virtual void Awake() {
        cachedObjectArray = new List<List<GameObject>>();
        arrayContentIndex = new Hashtable();
        main = this;
    }

	public static GameObject Instantiate(GameObject prefab, Vector3 position, Quaternion rotation)
	{
        if (!main)
            NewManager();

		GameObject instance =	null;

    	int index = -1;
		
        if(main.arrayContentIndex.ContainsKey(prefab.name))
        	index = int.Parse(main.arrayContentIndex[prefab.name].ToString());
        
        if (index >= 0){
            if(main.cachedObjectArray[index].Count > 0){
                instance = main.cachedObjectArray[index][0];
                instance.transform.position = position;
                instance.transform.rotation = rotation;
                instance.SetActive(true);
                main.cachedObjectArray[index].RemoveAt(0);
            } else {
                instance = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation);
                // Stripping the (Clone) suffix keeps the name equal to the prefab's, so a cached
                // copy goes into the list that Instantiate looks up for that prefab.
                instance.name = instance.name.Replace("(Clone)", string.Empty);
            }
        } else {
            instance = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation);
            instance.name = instance.name.Replace("(Clone)", string.Empty);
        }

        return instance;
    }

    public static void Cache(GameObject obj) {
        if (!main)
            NewManager();

        if (obj.activeInHierarchy)
            obj.SetActive(false);

        int index = -1;
        
        if(main.arrayContentIndex.ContainsKey(obj.name))
        	index = int.Parse(main.arrayContentIndex[obj.name].ToString());
        	
        // The first cached Bullet creates list 0 and maps Bullet to 0; later Bullets are appended
        // to list 0.
        if(index > -1)
        	main.cachedObjectArray[index].Add(obj);
        else {
            main.cachedObjectArray.Add(new List<GameObject>());
        	main.cachedObjectArray[main.cachedObjectArray.Count-1].Add(obj);
        	main.arrayContentIndex.Add(obj.name, main.cachedObjectArray.Count-1);
        }
    }

    public static void NewManager() {
        if (main)
            Debug.LogWarning("Only one instance of CacheManager allowed");
        else
            main = new GameObject("CacheManager").AddComponent(typeof(CacheManager)) as CacheManager;
    }
}
