/// <summary>
/// Three serializable values; Unity stores them as ints, so order matters.
/// </summary>
[System.Serializable]
public enum PeopleType
{
 Balanced,
 Damage,
 Acid
}
