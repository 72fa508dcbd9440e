/// <summary>
/// Three states; Locked is 0, so an unset field starts Locked.
/// </summary>
[System.Serializable]
public enum DatabaseState
{
    Locked,
    New,
    Seen
}
