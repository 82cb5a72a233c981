/*
 * Cycles a named color property on the renderer's material through an inspector-set list of
 * colors, blending each color into the next over time seconds and wrapping back to the first.
 * Start disables the component if the list has fewer than two colors.
 */
using UnityEngine;

public class ColorPropertyChange : MonoBehaviour
{	
	public string propertyName;
	public Color[] colorValues;
	public float time = 2f;

	private int currentIndex = 0;
	private int nextIndex = 0;
	private float timer = 0;

	void Start()
	{		
		if (colorValues == null || colorValues.Length < 2)
		{
			Debug.Log ("Need to setup colorValues array in inspector");
			enabled = false;
			return;
		}

		nextIndex = (currentIndex + 1) % colorValues.Length;
	}
	
	void Update()
	{
		timer += Time.deltaTime;
		// When a segment ends, both indices step forward with wraparound; with three colors the
		// pairs go 0→1, 1→2, then 2→0.
		if (timer > time)
		{
			currentIndex = (currentIndex + 1) % colorValues.Length;
			nextIndex = (currentIndex + 1) % colorValues.Length;
			timer = 0;
		}

		Color interpolatedColor = Color.Lerp (colorValues[currentIndex], colorValues[nextIndex], timer/time);
		// sharedMaterial is changed, so every renderer using this material shows the new color.
		GetComponent<Renderer>().sharedMaterial.SetColor (propertyName, interpolatedColor);
	}
}
