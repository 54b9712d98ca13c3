/*
 * Hides its object at Start and reactivates it after delayPlayTime seconds through Invoke.
 */
using UnityEngine;

//隐藏该物体一定时间后再显示
public class Delay : MonoBehaviour {

    public float delayPlayTime = 1.0f;

    void Start()
    {
        gameObject.SetActive(false);
        Invoke("_delayFunc", delayPlayTime);
    }

    void _delayFunc()
    {
        gameObject.SetActive(true);
    }
}
