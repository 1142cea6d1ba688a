/*
 * Moves the object against its own forward direction at one unit per second in world space.
 */
using UnityEngine;

public class Fish : MonoBehaviour
{

	private Transform tr;


	void Start () {
		tr = transform;
	}
		
	void Update () {
		tr.Translate(-tr.forward * Time.deltaTime, Space.World);
	}
}
