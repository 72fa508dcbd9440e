/// <summary>
/// Five terrain kinds; Ground is 0, the value of unset fields.
/// </summary>
[System.Serializable]
public enum TerrainType
{
	Ground,
	Road,
	Mountain,
	Water,
	ShallowWater
}
