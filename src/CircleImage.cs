using UnityEngine.UI;

/// <summary>
/// An Image shown as a circle (the players' head pictures). The circle is only in how it is drawn,
/// so it keeps an Image's state and is faded and tinted like one.
/// </summary>
public class CircleImage : Image
{
}
