/*
 * Declares ColorValues: the R, G, B and A channels plus hue, saturation and value.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public enum ColorValues
{
    R,G,B,A,Hue, Saturation,Value
}
