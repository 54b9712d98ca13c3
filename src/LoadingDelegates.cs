using UnityEngine;

/// <summary>
/// Called when a loading indicator's MaxTime runs out.
/// </summary>
public delegate void TimeOutCallback();

/// <summary>
/// Receives the instantiated panel prefab.
/// </summary>
public delegate void loadPrefabDelegate(GameObject go);
