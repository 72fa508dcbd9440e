/*
 * Each frame shows the green sprite while the linked button is on and the red one otherwise.
 */
using System;
using UnityEngine;

[System.Serializable]
public class TrafficLights : MonoBehaviour
{
	public ButtonTrigger button;

	public tk2dSprite sprite;

	public virtual void Update()
	{
		if (button.on)
		{
			sprite.SetSprite("traffic_lights_green");
		}
		else
		{
			sprite.SetSprite("traffic_lights_red");
		}
	}

	public virtual void Main()
	{
	}
}
