using System;
[System.Serializable]
public class ResultsBuildings : UnityEngine.MonoBehaviour
{
    private float xMax = 30;
    private float xSpace = 4.5f;
    private float ySpace = 6;
    public UnityEngine.Transform spritePos;
    private int count;
    public tk2dSpriteCollectionData destroyedCollection;
    
    public virtual void OnEnable()
    {
        StartCoroutine_Auto(Play());
    }
    
    public virtual System.Collections.IEnumerator Play()
    {
        float buildingsSaved;
        {
            buildingsSaved = 0;
            {
                for (int i = 0; i < ((System.Array)BuildingController.buildings).Length; i++)
                {
                    if (BuildingController.buildings[i].activeInHierarchy)
                    {
                        buildingsSaved += 1;
                    }
                }
            }
        }
        if (((System.Array)BuildingController.buildings).Length > 14)
        {
            xSpace = 14f / ((System.Array)BuildingController.buildings).Length * 4.4f;
        }
        if (UnityEngine.GameObject.Find("HQ"))
        {
            ((UnityEngine.Component)this).SendMessageUpwards("SetWin", true);
            MyPlayerPrefs.SetInt(UnityEngine.Application.loadedLevelName, Math.Max(1, MyPlayerPrefs.GetInt(UnityEngine.Application.loadedLevelName)));
        }
        else
        {
            ((UnityEngine.Component)this).SendMessageUpwards("SetWin", false);
        }
        ((UnityEngine.Component)this).SendMessageUpwards("SetBuildingsSaved", buildingsSaved / UnityScript.Lang.UnityBuiltins.parseFloat(((System.Array)BuildingController.buildings).Length));
        float x;
        {
            x = 0;
            float y;
            {
                y = 0;
                for (int i = 0; i < ((System.Array)BuildingController.buildings).Length; i++)
                {
                    yield return new UnityEngine.WaitForSeconds(0.1f);
                    if (!(x <= xMax))
                    {
                        x = 0;
                        y -= ySpace;
                    }
                    UnityEngine.GameObject temp = new UnityEngine.GameObject("results image");
                    temp.transform.parent = spritePos;
                    temp.transform.localPosition = new UnityEngine.Vector3(x, 0, y);
                    UnityEngine.Vector3 eulerAngles = temp.transform.eulerAngles;
                    int angleX = 90;
                    eulerAngles.x = angleX;
                    temp.transform.eulerAngles = eulerAngles;
                    temp.layer = 11;
                    count++;
                    tk2dSprite sprite;
                    if (BuildingController.buildings[i].activeInHierarchy)
                    {
                        Building building = (Building)BuildingController.buildings[i].GetComponent(typeof(Building));
                        tk2dSpriteCollectionData spriteCollection = ((tk2dBaseSprite)building.buildingSprite).Collection;
                        int spriteId = ((tk2dBaseSprite)building.buildingSprite).spriteId;
                        sprite = tk2dSprite.AddComponent(temp, spriteCollection, spriteId);
                    }
                    else
                    {
                        sprite = tk2dSprite.AddComponent(temp, destroyedCollection, "turret_destroyed");
                    }
                    ((tk2dBaseSprite)sprite).scale = new UnityEngine.Vector3(0.5f, 0.5f, 0.5f);
                    ((tk2dBaseSprite)sprite).SortingOrder = 4 + count;
                    x += xSpace;
                }
            }
        }
    }
    
    public virtual void Main()
    {
    }
}
