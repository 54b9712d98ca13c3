/*
 * Serializable pair of GameObjects that CommonShowPages uses as a tab button and its page.
 */
using UnityEngine;

[System.Serializable]
public class Bind
{
    public GameObject goName;
    public GameObject goValue;
}
