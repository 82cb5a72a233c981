// Stand-in for the ColorPicker UI package's picker component, not the real package: a plain
// stand-in that only holds the current colour (nothing is drawn). The package's ColorValues enum
// already stands in src/.

using UnityEngine;

public class ColorPicker : MonoBehaviour
{
    [SerializeField]
    Color currentColor = Color.white;

    public Color CurrentColor
    {
        get { return currentColor; }
        set { currentColor = value; }
    }
}
