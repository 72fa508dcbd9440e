/*
 * A component with no fields, only an empty constructor and Main.
 */
using UnityEngine;
using System;

[Serializable]
public class XboxPresence : MonoBehaviour
{
	
	public XboxPresence()
	{
	}
	
	public virtual void Main()
	{
	}
}
