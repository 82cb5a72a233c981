/*
 * Spins the object about its own Y axis at rotationSpeed degrees per second, independent of frame
 * rate.
 */
using UnityEngine;

public class SpinY : MonoBehaviour
{
	public float rotationSpeed = 0f;
	
	void Start ()
	{
	
	}

	void Update ()
	{
		transform.Rotate (0f, Time.deltaTime*rotationSpeed, 0f, Space.Self);
	}
}
