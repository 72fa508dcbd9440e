/*
 * Builds a results screen each time the object is enabled. It counts buildings still active in the
 * hierarchy and reports win or loss and the saved fraction to ancestors via SendMessageUpwards. A
 * win stores at least 1 under the level's name. It then lays out one sprite per building in a
 * grid, one every 0.1 seconds: the building's own sprite if it survived, otherwise the destroyed
 * sprite.
 */
using System;
[System.Serializable]
public class ResultsBuildings : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Layout in spritePos local units: x advances by xSpace and wraps past xMax, and rows move
    /// down by ySpace along z.
    /// </summary>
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
                for (int i = 0; i < BuildingController.buildings.Length; i++)
                {
                    if (BuildingController.buildings[i].activeInHierarchy)
                    {
                        buildingsSaved += 1;
                    }
                }
            }
        }
        // Above 14 buildings the spacing shrinks with the count; for 20 buildings, 14 / 20 × 4.4 =
        // 3.08.
        if (BuildingController.buildings.Length > 14)
        {
            xSpace = 14f / BuildingController.buildings.Length * 4.4f;
        }
        // The level counts as won if any object named "HQ" still exists. Math.Max keeps a higher
        // stored value and raises 0 or missing to 1.
        if (UnityEngine.GameObject.Find("HQ"))
        {
            SendMessageUpwards("SetWin", true);
            MyPlayerPrefs.SetInt(UnityEngine.Application.loadedLevelName, Math.Max(1, MyPlayerPrefs.GetInt(UnityEngine.Application.loadedLevelName)));
        }
        else
        {
            SendMessageUpwards("SetWin", false);
        }
        // Fraction of buildings still active, for example 7 of 10 gives 0.7.
        SendMessageUpwards("SetBuildingsSaved", buildingsSaved / UnityScript.Lang.UnityBuiltins.parseFloat(BuildingController.buildings.Length));
        float x;
        {
            x = 0;
            float y;
            {
                y = 0;
                for (int i = 0; i < BuildingController.buildings.Length; i++)
                {
                    yield return new UnityEngine.WaitForSeconds(0.1f);
                    // x is checked before placing, so with xSpace 4.5 and xMax 30 a row holds x =
                    // 0, 4.5, … 27 (seven sprites). The next x of 31.5 wraps to a new row, and
                    // with 3.08 spacing a row holds ten.
                    if (!(x <= xMax))
                    {
                        x = 0;
                        y -= ySpace;
                    }
                    UnityEngine.GameObject temp = new UnityEngine.GameObject("results image");
                    temp.transform.parent = spritePos;
                    // The row offset goes on z because the sprite is tipped 90° about x below.
                    temp.transform.localPosition = new UnityEngine.Vector3(x, 0, y);
                    UnityEngine.Vector3 eulerAngles = temp.transform.eulerAngles;
                    eulerAngles.x = 90;
                    temp.transform.eulerAngles = eulerAngles;
                    temp.layer = 11;
                    count++;
                    tk2dSprite sprite;
                    if (BuildingController.buildings[i].activeInHierarchy)
                    {
                        Building building = (Building)BuildingController.buildings[i].GetComponent(typeof(Building));
                        tk2dSpriteCollectionData spriteCollection = building.buildingSprite.Collection;
                        int spriteId = building.buildingSprite.spriteId;
                        sprite = tk2dSprite.AddComponent(temp, spriteCollection, spriteId);
                    }
                    else
                    {
                        sprite = tk2dSprite.AddComponent(temp, destroyedCollection, "turret_destroyed");
                    }
                    sprite.scale = new UnityEngine.Vector3(0.5f, 0.5f, 0.5f);
                    // count is never reset, so each new sprite sorts above earlier ones, including
                    // those from earlier enables.
                    sprite.SortingOrder = 4 + count;
                    x += xSpace;
                }
            }
        }
    }
    
    public virtual void Main()
    {
    }
}
