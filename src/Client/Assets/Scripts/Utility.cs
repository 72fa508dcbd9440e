/*
 * Offers a static helper that copies a game object array, in order, into a new list.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public class Utility : MonoBehaviour
{
	
	public Utility()
	{
	}
	
	public static List<GameObject> ArrayToList(GameObject[] array)
	{
		List<GameObject> list = new List<GameObject>();
		
		foreach (GameObject go in array)
		{
			list.Add(go);
		}

		return list;
	}

	public virtual void Main()
	{
	}
}
