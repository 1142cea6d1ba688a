/*
 * Component with empty Start and Update methods, so it adds no behavior at runtime.
 */
using UnityEngine;

public class FastShadow : MonoBehaviour 
{
    void Start () 
    {
    }
	
   
    void Update () 
    {
	}
}
