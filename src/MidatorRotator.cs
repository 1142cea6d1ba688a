/*
 * Rotates its object about the up axis each frame, scaled by frame time, for a steady spin.
 */
using UnityEngine;

public class MidatorRotator : MonoBehaviour 
{
    private Transform tr;

	void Start ()
    {
       tr = transform;
	}
	
	void Update ()
    {
        tr.RotateAround(Vector3.up, Time.deltaTime);    
	}
}
