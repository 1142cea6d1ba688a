/*
 * Keeps the object 30 units ahead of the main camera, which is found once in Awake.
 */
using UnityEngine;

public class RainFollow : MonoBehaviour {

	private Transform tr, cam_tr;

	void Awake () {
		tr = gameObject.transform;
		cam_tr = Camera.main.gameObject.transform;
	}
	
	void Update () {
		tr.position = cam_tr.position + cam_tr.forward * 30f;
	}
}
