/*
 * Drives an AI traffic car along the z axis. Init picks a random cruising speed and chooses a
 * shadow. FixedUpdate probes ahead with a ray and nudges the z velocity. A collision with a
 * Traffic, Core or Skin collider ends the driving, but the removal check for cars far from the
 * way's car keeps running. Init relies on Awake having cached the transform and body first.
 */
using UnityEngine;

public class Vehicle : MonoBehaviour {
	//variables
	public float min_speed, max_speed;
	public Transform[] lights;
	
	int material;
	public float speed;
	public float startspeed;
	
	Way hw;
	
	[HideInInspector]
	public float start_x, cur_x;
	public float direction;
	Transform tr;
	
	bool obtacle;
	float ab;
	Ray rl, rr, ro;
	Vector3 velocity;
	MidatorCarDamage cd;
	
	bool valid; // used to check if collision was already registered, turning off any further register
	
	public Transform shadow_left;
	public Transform shadow_right;
	public Transform shadow_left_r;
	public Transform shadow_right_r;
	
// - - - - - - - - - - - - -
	
	float ai_accel;
	
// - - - - - - - - - - - - - -
	
	Rigidbody rb;
	
	int step_counter, step;
	float power;
	Quaternion startRotation;
	
	void Awake()
	{
		tr = transform;
		rb = rigidbody;
	}
	
	public void Init(){
		// Converts km/h to m/s, e.g. 90 becomes 25.
		min_speed /= 3.6f;
		max_speed /= 3.6f;
		start_x = tr.position.x;
		
		
		startspeed = Random.Range(min_speed, max_speed);
		speed = startspeed;
		
		hw = (Way) GameObject.Find ("way").GetComponent(typeof(Way));
		
		power = rb.mass/10;
		
		/* this is very important thing: certain side has different shadow postion, left-to-right and right-to-left */
		if(direction<0){
			if(hw.shadowPosition == Way.ShadowPosision.spLeft){
				SetShadowPositionInternal(false, false, true, false, false);
			}
			if(hw.shadowPosition == Way.ShadowPosision.spRight){
				SetShadowPositionInternal(false, false, false, true, false);
			}
		}
		else{
			if(hw.shadowPosition == Way.ShadowPosision.spLeft){
				SetShadowPositionInternal(true, false, false, false, false);
			}
			if(hw.shadowPosition == Way.ShadowPosision.spRight){
				SetShadowPositionInternal(false, true, false, false, false);
			}
		}
		if(hw.shadowPosition == Way.ShadowPosision.spNoShadow){
			SetShadowPositionInternal(false, false, false, false, false);
		}
		
		
		
		cd = (MidatorCarDamage) gameObject.GetComponent(typeof(MidatorCarDamage));
		cd.Init();
		
		valid = true;
	}
	
	void CheckOutOfRoad(){
		// The car is destroyed once it is more than 100 units behind, or more than 600 ahead of,
		// the way's car on z.
		if((hw.car.transform.position.z-tr.position.z)>100){
			Destroy(gameObject);
			Resources.UnloadUnusedAssets();
		}
		if((tr.position.z-hw.car.transform.position.z)>600){
			Destroy(gameObject);
			Resources.UnloadUnusedAssets();
		}
	}
	
	void FixedUpdate () {
		if(valid){
			// Speed is taken from the body along the driving direction, so it is negative in reverse.
			speed = rb.velocity.z * direction;
		
			step++;
			// step counts from 1 to 6, so the ray cast and the heading reset happen on every sixth
			// physics tick.
			if(step>5){
				ro = new Ray(tr.position+Vector3.up, tr.forward);
				// The look-ahead grows with speed: at 10 m/s the ray reaches 5 + 3*10 = 35 units.
				obtacle = Physics.Raycast(ro, 5+3*speed);
				
				step = 0;
				
				if(direction==1){
					tr.eulerAngles = new Vector3(0, 0, 0);
				}
				else tr.eulerAngles = new Vector3(0, 180, 0);
			}
			
			// ai_accel is never cleared, so when speed is between startspeed and max_speed with no
			// obstacle, the previous value carries on.
			if(speed>max_speed){
				ai_accel = -1;
			}
			
			if(obtacle){
				
				if(speed>0){
					ai_accel = -1;
				}
				if(speed<0){
					ai_accel = 0;
				}
				
			} else if(speed<startspeed){
				ai_accel = 1;
			}
			
			// Each tick changes the z velocity by 0.2 in the chosen sign and zeroes sideways and
			// vertical motion.
			rb.velocity = new Vector3(0,0, rb.velocity.z + ai_accel * direction/5);
		}// valid
		
		
		CheckOutOfRoad();
	  }
	  
	  public void OnCollisionEnter(Collision collision)
	  {
	      // Only Init sets valid back to true, so after such a contact FixedUpdate stops steering
	      // and the body moves freely.
	      if(collision.collider.gameObject.tag=="Traffic" || collision.collider.gameObject.tag=="Core" || collision.collider.gameObject.tag=="Skin"){
			  valid = false;
		  }	
	  }
	  
	  void SetShadowPositionInternal(bool left, bool right, bool left_r, bool right_r, bool all)
	  {
	    shadow_left.gameObject.SetActive(left);
	    shadow_right.gameObject.SetActive(right);
	    shadow_left_r.gameObject.SetActive(left_r);
	    shadow_right_r.gameObject.SetActive(right_r);
	  }
}
