/*
 * Base for mission objectives. On Start it sends AddMission with itself up the hierarchy, caches
 * its tk2dTextMesh and starts UpdateLoop, which subclasses override; the base loop ends at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Objective : MonoBehaviour
{
	public bool complete;
	protected tk2dTextMesh text;
	protected Color successColour = new Color(0.0898f, 0.734f, 0.0898f);

	public virtual void Start()
	{
		SendMessageUpwards("AddMission", this);
		text = (tk2dTextMesh) GetComponent(typeof(tk2dTextMesh));
		StartCoroutine(UpdateLoop());
	}

	public virtual IEnumerator UpdateLoop()
	{
	    yield break;
	}
}
