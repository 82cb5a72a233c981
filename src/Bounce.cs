using UnityEngine;

/// <summary>
/// Moves back and forth between PointA and PointB at speed units per second, heading to PointA
/// first.
/// </summary>
public class Bounce : MonoBehaviour
{
	public Transform PointA;
	public Transform PointB;
	public float speed;
	
	private Transform currentPoint;
	
	void Start()
	{
	
	}
	
	void Update()
	{
		float step = speed * Time.deltaTime; // calculate distance to move

		// No destination chosen yet
		if (currentPoint == null)
		{
			// Set the current point to pointA
			currentPoint = PointA;
		}

		float dist = Vector3.Distance ( transform.position, currentPoint.position);

		// Within 0.1 units the target flips; MoveTowards never overshoots, so the object does
		// reach this range.
		if ( dist < 0.1)
		{
			if(currentPoint == PointA)
			{
				// Assign the second point as the new destination
				currentPoint = PointB;
			} 
			else 
			{
				// Assign the first point as the new destiantion
				currentPoint = PointA;
			}
		}
		
		// Move the object
		transform.position = Vector3.MoveTowards( transform.position, currentPoint.position, step);
	}
}
