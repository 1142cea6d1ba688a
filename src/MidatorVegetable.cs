/*
 * Turns its object every frame, in the editor too, about the vertical only, toward the main
 * camera's position at the object's own height, so it stays upright.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class MidatorVegetable : MonoBehaviour 
{
    private Transform cam_transform;
    private Transform myTransform;
    private int layerMask;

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
        myTransform.LookAt(new Vector3(cam_transform.position.x, myTransform.position.y, cam_transform.position.z), Vector3.up);
    }
}
