/*
 * A component with no behaviour of its own; Main is empty.
 */
using System;
using UnityEngine;

[System.Serializable]
public class Soldier : MonoBehaviour
{
	public virtual void Main()
	{
	}
}
