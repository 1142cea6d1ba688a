using UnityEngine;

public class WindmillRotor : MonoBehaviour
{
	
	Transform tr;
	// Use this for initialization
	void Start ()
	{
		tr = gameObject.transform;
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Scaled by deltaTime so the turn rate does not depend on frame rate.
		tr.RotateAround(Vector3.forward, Time.deltaTime*1.0f);
	
	}
}
