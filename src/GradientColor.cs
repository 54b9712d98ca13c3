using UnityEngine;

/// <summary>
/// Text effect that shades its graphic from firstColor to secondColor. Nothing is drawn here, so it
/// only holds the two colours the views set.
/// </summary>
public class GradientColor : MonoBehaviour
{
    public Color firstColor = Color.white;
    public Color secondColor = Color.white;
}
