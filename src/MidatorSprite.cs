/*
 * Billboard that, in the editor too, points its object's forward opposite the main camera's and
 * matches its up, so it stays parallel to the view.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class MidatorSprite : MonoBehaviour 
{
	private Transform cam_transform;
	private Transform myTransform;
	
	void Awake()
	{
		if(!cam_transform)
		{
			cam_transform = Camera.main.gameObject.transform;
		}
		
		myTransform = transform;
	}
	
	void Update () 
	{
		myTransform.LookAt(myTransform.position + cam_transform.rotation * Vector3.back, cam_transform.rotation * Vector3.up);
	}
}
