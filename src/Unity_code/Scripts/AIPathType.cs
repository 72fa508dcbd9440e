/// <summary>
/// Nine choices; a serialized field keeps the int, so inserting values shifts it.
/// </summary>
[System.Serializable]
public enum AIPathType {
	QuickestPath,
	ShortestPath,
	NearestTurret,
	NearestBuilding,
	NearestHarvester,
	AvoidTurrets,
	AvoidDeaths,
	WaterPath,
	NearestCrystal
}
