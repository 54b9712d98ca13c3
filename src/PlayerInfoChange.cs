using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Empty MonoBehaviour; attaching it to an object has no effect.
/// </summary>
public class PlayerInfoChange : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
