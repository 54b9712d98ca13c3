/*
 * Moves the selection circle onto whichever avatar button is clicked and copies that button's
 * sprite into the current-avatar image, with Start adding one click listener per entry in avatars.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AvatarSelect : MonoBehaviour
{
    public GameObject selectCircle;
    public GameObject currentAvatar;
    public string AvatarID;
    public List<GameObject> avatars = new List<GameObject>(9);

    public void SelectTheAvatar()
    {

    }

    void Start()
    {
        foreach (var go in avatars)
        {
            // Each iteration captures its own go, so every button reports itself.
            go.GetComponent<Button>().onClick.AddListener(() => { OnBtnClick(go); });
        }
    }

    public void OnBtnClick(GameObject value)
    {
        Vector3 target = value.transform.localPosition;
        selectCircle.transform.localPosition = target;
        currentAvatar.GetComponent<Image>().sprite = value.GetComponent<Image>().sprite;
    }

}
