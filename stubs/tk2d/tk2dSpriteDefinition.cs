// Stand-in for tk2dSpriteDefinition (2D Toolkit, not available here): the one field the game reads, the sprite's name.
public class tk2dSpriteDefinition
{
    public string name;
}
