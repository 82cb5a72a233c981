/*
 * Sets a mesh's top and bottom gradient shader colors, applying black over yellow when the
 * component starts.
 */
using UnityEngine;

public class SetGradientColors : MonoBehaviour
{
	private MeshRenderer render;

	void Start()
	{
		render = GetComponent<MeshRenderer>();
		
		SetColors(Color.black, Color.yellow);
	}


	public void SetColors(Color32 color1, Color32 color2)
	{
		
		// render.material gives this renderer its own material instance, so other objects sharing
		// the material keep their colors.
		render.material.SetColor ("_GradientTopColor", color1);
		render.material.SetColor ("_GradientBottomColor", color2);
	}
}
