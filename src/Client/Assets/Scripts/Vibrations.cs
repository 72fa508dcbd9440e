/*
 * Exposes a static Vibrate entry point taking a controller id, intensity and pulse duration.
 */
using UnityEngine;
using System;

[Serializable]
public class Vibrations : MonoBehaviour
{
	public Vibrations()
	{
	}
	
	public static void Vibrate(int controllerId, float intensity, float pulseDuration)
	{
	}

	public virtual void Main()
	{
	}
}
