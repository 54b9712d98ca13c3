/*
 * Serializable pairing of an image id with normal and highlight sprites.
 */
using System;
using UnityEngine;

[Serializable]
public class StoreMerchantIconInfo {
    public int imgId;
    public Sprite sprNormalIcon;
    public Sprite sprHighlightIcon;
}
