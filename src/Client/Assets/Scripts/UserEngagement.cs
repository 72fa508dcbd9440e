/*
 * Loads the Menu scene as soon as this component starts.
 */
using UnityEngine;
using System;

[Serializable]
public class UserEngagement : MonoBehaviour
{
	[NonSerialized]
	public static		bool				alwaysShowAccountPicker;
	
	public virtual void Start()
	{
		Application.LoadLevel("Menu");
	}
	
	public virtual void Main()
	{
	}
}
