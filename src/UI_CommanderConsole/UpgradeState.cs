/// <summary>
/// Three states; New is 0, so a never-set field reads New.
/// </summary>
[System.Serializable]
public enum UpgradeState
{
    New,
    Seen,
    Bought
}
