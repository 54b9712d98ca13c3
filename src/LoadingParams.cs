/*
 * Toggles a loading panel whose optional Text label is shown only by the text variant.
 */
using UnityEngine;
using UnityEngine.UI;


public class LoadingParams : MonoBehaviour {

    public Text Content;
    public GameObject LoadingIcon;

    public void ShowLoading()
    {
        this.gameObject.SetActive(true);
        if (null == this.Content) {
            return;
        }
        this.Content.gameObject.SetActive(false);
    }

    public void ShowLoadingWithText(string textContent)
    {
        // Unlike ShowLoading, a missing Content stops this before the panel is activated.
        if (null == this.Content)
        {
            return;
        }
        this.Content.text = textContent;
        this.gameObject.SetActive(true);
        this.Content.gameObject.SetActive(true);
    }

    public void HideLoading()
    {
        this.gameObject.SetActive(false);
    }
}
