// Stand-in for tk2dSprite (2D Toolkit, not available here): the sprite component and its AddComponent helpers.
using UnityEngine;

public class tk2dSprite : tk2dBaseSprite
{
    public static tk2dSprite AddComponent(GameObject go, tk2dSpriteCollectionData spriteCollection, int spriteId)
    {
        tk2dSprite sprite = (tk2dSprite)go.AddComponent(typeof(tk2dSprite));
        sprite.Collection = spriteCollection;
        sprite.spriteId = spriteId;
        return sprite;
    }

    public static tk2dSprite AddComponent(GameObject go, tk2dSpriteCollectionData spriteCollection, string spriteName)
    {
        tk2dSprite sprite = (tk2dSprite)go.AddComponent(typeof(tk2dSprite));
        sprite.Collection = spriteCollection;
        sprite.SetSprite(spriteName);
        return sprite;
    }
}
