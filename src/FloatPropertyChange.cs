/*
 * Cycles a named float property on the renderer's material through an inspector-set list,
 * interpolating linearly between neighbors over time seconds and wrapping back to the first. Start
 * disables the component if the list has fewer than two values.
 */
using UnityEngine;

public class FloatPropertyChange : MonoBehaviour
{	
	public string propertyName;
	public float[] floatValues;
	public float time = 2f;

	private int currentIndex = 0;
	private int nextIndex = 0;
	private float timer = 0;

	void Start()
	{		
		if (floatValues == null || floatValues.Length < 2)
		{
			Debug.Log ("Need to setup floatValues array in inspector");
			enabled = false;
			return;
		}

		nextIndex = (currentIndex + 1) % floatValues.Length;
	}
	
	void Update()
	{
		timer += Time.deltaTime;
		if (timer > time)
		{
			currentIndex = (currentIndex + 1) % floatValues.Length;
			nextIndex = (currentIndex + 1) % floatValues.Length;
			timer = 0;
		}

		// timer/time runs from 0 to about 1; halfway through a 2 s segment between 0 and 10 this
		// gives 5.
		float interpolatedfloat = Mathf.Lerp (floatValues[currentIndex], floatValues[nextIndex], timer/time);
		GetComponent<Renderer>().sharedMaterial.SetFloat (propertyName, interpolatedfloat);
	}
}
