/*
 * Holds a crystal value paired with a sprite name, serializable for Unity fields.
 */
using System;

[System.Serializable]
public class CrystalValueSprite
{
	public float crystalValue;

	public string sprite;
}
