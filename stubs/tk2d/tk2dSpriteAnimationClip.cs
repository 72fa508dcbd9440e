// Stand-in for tk2dSpriteAnimationClip (2D Toolkit, not available here): a clip's name, frame count and speed.
// There is no art, so a clip looked up by name has no frames.
public class tk2dSpriteAnimationClip
{
    public float fps = 30f;
    internal string name;
    internal int frames;

    internal tk2dSpriteAnimationClip(string name, int frames)
    {
        this.name = name;
        this.frames = frames;
    }

    public tk2dSpriteAnimationClip(tk2dSpriteAnimationClip source)
    {
        if (source != null)
        {
            name = source.name;
            frames = source.frames;
            fps = source.fps;
        }
    }
}
