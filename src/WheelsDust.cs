/*
 * Drives wheel dust emitters from the body's forward speed while it lies between the DustLeft and
 * DustRight x markers; if either marker is missing, it does nothing.
 */
using UnityEngine;

public class WheelsDust : MonoBehaviour
{
	
	public ParticleEmitter[] emitters;
	int cc;
	
	bool valid = false;
	
	Rigidbody body;
	Transform tr;
	float x1,x2;
	float emission;
		
	// Use this for initialization
	void Start ()
	{
		if ((GameObject.Find("DustLeft"))&&(GameObject.Find("DustRight"))) 
		{
			valid = true;
			x1 = GameObject.Find("DustLeft").transform.position.x;
			x2 = GameObject.Find("DustRight").transform.position.x;
			body = gameObject.rigidbody;
			tr = gameObject.transform;
		}

	}
	
	// Update is called once per frame
	void Update ()
	{
		if (valid)
		{
			// Emission is recomputed once per full pass over the emitters, and one emitter is
			// updated per frame; for example, velocity z 25 gives maxEmission 2.5 and minEmission
			// 1.
			cc++; if (cc>emitters.Length-1) 
			{
				cc = 0;
				
				if (tr.position.x>x1 && tr.position.x <x2) 
				{ emission = Mathf.Abs(body.velocity.z/10);
				} else {
					emission = 0;
				}
			}
			
				emitters[cc].maxEmission = emission;
				emitters[cc].minEmission = Mathf.Min(1, emission);
			
		}
		
	}
}
