/// <summary>
/// Six values; None is 0, so any unset field holds it.
/// </summary>
[System.Serializable]
public enum HandColour {
	None,
	White,
	Black,
	Astronaut,
	Green,
	Mime
}
