using System;

using Boo.Lang;

using UnityEngine;

/// <summary>
/// A plain serializable data record, so Unity can edit it inline. It holds per-step settings read
/// by other code.
/// </summary>
[System.Serializable]
public class SequenceItem
{
public Boolean allowConstruction;

public String dialogue;

public Transform moveCameraTo;

public Boolean continueWithMouseClick;

public Single timed;

public GameObject[] setActive;

public GameObject[] deactivate;
}
