/*
 * Stretches its object along local z in proportion to player speed once the car is loaded. At
 * PlayerSpeed 10 it keeps its starting length, and at 20 it doubles.
 */
using UnityEngine;

public class Trace : MonoBehaviour 
{
    Way hw;
    Transform tr;
    Vector3 localScale;
    void Start () 
    {
        tr = transform;
        localScale = tr.localScale;
        hw = GameObject.Find("way").GetComponent(typeof(Way)) as Way;
	}
	
	void Update () 
    {
	    if(hw.PlayerCarIsLoaded)
        {
            tr.localScale = new Vector3(localScale.x, localScale.y, localScale.z * hw.PlayerSpeed/10);
        }
	}
}
