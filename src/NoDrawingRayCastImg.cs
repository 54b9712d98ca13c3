using UnityEngine.UI;

/// <summary>
/// An invisible graphic: it draws nothing and serves its button as a pointer target.
/// </summary>
public class NoDrawingRayCastImg : Graphic
{
}
