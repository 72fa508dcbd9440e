// UnityEngine.Host (the stand-in engine's handle for the example and the tests, not a Unity API): 2D Toolkit input, looping clips.
namespace UnityEngine
{
    public static partial class Host
    {
        // A click on a tk2dUIItem: OnDown, OnDownUIItem, OnClick, OnClickUIItem. False (and nothing raised)
        // when the item or its object is inactive.
        public static bool Click(tk2dUIItem item)
        {
            return item.Click();
        }

        // The pointer comes onto (over = true) or leaves a tk2dUIItem: OnHoverOver(UIItem) / OnHoverOut(UIItem).
        // False (and nothing raised) unless the item has isHoverEnabled, is active, and the state changes.
        public static bool Hover(tk2dUIItem item, bool over)
        {
            return item.Hover(over);
        }

        // The clips (by name) that the art sets to loop: they play until another clip is played, never completing.
        public static void LoopClips(params string[] names)
        {
            tk2dSpriteAnimator.looping.UnionWith(names);
        }
    }
}
