/*
 * An empty MonoBehaviour whose Start and Update do nothing.
 */
using UnityEngine;

public class YorikoCard : MonoBehaviour {

	void Start ()
    {
	
	}

    void Update()
    {
    }
}
