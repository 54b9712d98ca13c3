using UnityEngine;

/// <summary>
/// A list filler whose rows are made from one of two editor-set prefabs.
/// </summary>
public class SimpleContentFiller : ContentFillerOne
{
    public GameObject listItemPrefab;
    public GameObject listItemFbPrefable;
}
