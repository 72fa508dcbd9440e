/*
 * Five values; a serialized field keeps the int, Left being 0.
 */
using System;

[Serializable]
public enum WarningPos
{
    Left,
    Right,
    Top,
    Bottom,
    Middle
}
