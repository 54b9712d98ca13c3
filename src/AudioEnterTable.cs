using UnityEngine;
using Gaple;

/// <summary>
/// Has an empty Start, so attaching it has no effect.
/// </summary>
public class AudioEnterTable: MonoBehaviour {


    // Use this for initialization
    void Start () {
	}
}
