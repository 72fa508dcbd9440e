// Stand-in for tk2dSpriteCollectionData (2D Toolkit, not available here): there is no art, so a collection
// is only the table of sprite names its sprites have used, a name's id being its index.
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour
{
    internal readonly List<string> spriteNames = new List<string>();
}
