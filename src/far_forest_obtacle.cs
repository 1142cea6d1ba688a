using UnityEngine;

/// <summary>
/// The far view: keeps its distance ahead of the car along the road.
/// </summary>
public class far_forest_obtacle : MonoBehaviour
{
	[HideInInspector]
	public Transform car;
	public float distance = 1000f;

	void Update()
	{
		transform.position = new Vector3(transform.position.x, transform.position.y, car.position.z + distance);
	}
}
