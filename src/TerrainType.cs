[System.Serializable]
public enum TerrainType
{
	Road,
	Mountain,
	Water,
	ShallowWater
}
