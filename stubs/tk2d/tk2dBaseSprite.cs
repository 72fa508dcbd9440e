// Stand-in for tk2dBaseSprite (2D Toolkit, not available here): nothing is drawn; a sprite keeps its sprite id,
// colour, scale, sorting order and collection. A sprite name gets its id from the collection's name table
// (sprites without a collection share one table) in order of first use.
using System.Collections.Generic;
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
    static readonly List<string> looseSpriteNames = new List<string>();

    public tk2dSpriteCollectionData Collection { get; set; }
    public int SortingOrder { get; set; }
    public Color color { get; set; } = Color.white;
    public Vector3 scale { get; set; } = Vector3.one;
    public int spriteId { get; set; }

    List<string> SpriteNames => Collection is null ? looseSpriteNames : Collection.spriteNames;

    public tk2dSpriteDefinition CurrentSprite
    {
        get
        {
            List<string> names = SpriteNames;
            return new tk2dSpriteDefinition { name = spriteId >= 0 && spriteId < names.Count ? names[spriteId] : null };
        }
    }

    public bool SetSprite(string spriteName)
    {
        if (spriteName == null)
        {
            return false;
        }
        List<string> names = SpriteNames;
        int id = names.IndexOf(spriteName);
        if (id < 0)
        {
            id = names.Count;
            names.Add(spriteName);
        }
        spriteId = id;
        return true;
    }
}
