/*
 * Builds a scrolling road from a ring of pattern segments, spawns the player car named in saved
 * prefs, and wires up the camera, HUD indicators, cops and wheel effects in Start. Each frame,
 * Update recycles one segment slot and advances the saved level once the car has driven wayLength
 * past its start. It also animates the distance and speed stripes and texts, and starts cop cars
 * at the configured z positions. FixedUpdate accumulates forward travel and, every 30 units, may
 * spawn a traffic vehicle in a lane on either side. SetWasted and ReplayClick switch the wasted
 * state that Update and the HUD read.
 */
using UnityEngine;
using UnityEngine.UI;

public class Way : MonoBehaviour
{
	public enum ShadowPosision
	{
		spLeft,
		spRight,
		spNoShadow
	}
	
	public string text;
	
	/// <summary>
	/// Distance in z units the car must travel from its start position before the exit logic runs;
	/// it is also the distance stripe's maximum and, divided by 1000, the km total shown.
	/// </summary>
	public int wayLength=200000;
	
	// road variables
	public int road_length=3;
	/// <summary>
	/// Z position after which the next recycled segment is swapped for pattern_so; each swap
	/// doubles it, so with the default swaps happen past 40000, 80000, 160000.
	/// </summary>
	public int SO_distance=40000;
	
	/// <summary>
	/// Ring of road_length live segments, each 200 units long; Update moves the one behind the car
	/// to the front.
	/// </summary>
	private Transform[] sector;
	public Transform[] pattern;
	public Transform pattern_so;
	
	// vehicles
	public bool vehicles=true;
	/// <summary>
	/// Probability, from 0 to 1, checked each time the car covers 30 units, that a vehicle is
	/// spawned.
	/// </summary>
	public float vehicle_density_30m;
	public Transform[] vehicle_sample;	
	
	// player's car - will be introduced
	// on start of scene
	[HideInInspector]
	public GameObject car;
	
	
	// start/end game
	int cc=0;
	Transform cam;
	Transform carcam;
	GameCamera gcam;
	
	/// <summary>
	/// Forward distance accumulated in FixedUpdate since the last spawn check.
	/// </summary>
	float vc=0;
	
	// segment design auto variants
	[HideInInspector]
	public int rowNum;
	
	int p;
	
	UILabel ld,lt;
	int SO_generated=0;
	
	public Material[] mtIllumination;
	bool oldNight;
	/// <summary>
	/// Car z at spawn; progress and distance are measured from here.
	/// </summary>
	float start_z;
	
	
	// indicators
	public bool sceneIsReady=false;
	
	public string DebugPlayerCar="";
	
	AxisCarController ax;
	Drivetrain dt;
	Axles axl;
	
	private bool camDisabled=true;
    [HideInInspector]
    public bool PlayerCarIsLoaded = false;

    GameObject ui;
    MidatorSmileStripe DistanceI, SpeedI;
    UIGameControl ugc;

    TextFx.TextFxNative t_speed;
    public GameObject t_wasted;
    TextFx.TextFxNative t_gear,t_distance;
    public bool wasted=false;
    float wasted_time;
	
	/// <summary>
	/// Scratch values for the distance stripe animation while wasted.
	/// </summary>
	float dm,dv;
	
	[HideInInspector]
	public float PlayerSpeed;
	
	public ShadowPosision shadowPosition;
	
	// cops
	public int[] CopCarsAt;
	/// <summary>
	/// One flag per CopCarsAt entry so each cop car is added only once.
	/// </summary>
	bool[] copCarStarted;
	Cops cops;
	
	// start and exit
	bool start_exit = false;

    /// <summary>
    /// Lane x bounds gathered from the vp and ovp markers in Start and passed to Cops.AddCar;
    /// max_left ends as the smallest x and max_right as the largest.
    /// </summary>
    public float max_left, max_right;
	
	void Start()
	{
      
		cam = GameObject.Find("Camera").transform;
		gcam = cam.GetComponent<GameCamera>();
		
		int _car =  PlayerPrefs.GetInt("CarNumber",0);
		string _name = PlayerPrefs.GetString("PlayerCar","Subaru");
		// A non-empty DebugPlayerCar overrides the saved car name used to load the Resources
		// prefab.
		if (DebugPlayerCar.Length>0) 
		{
			_name=DebugPlayerCar;
		}
		
		car = (GameObject)Instantiate(Resources.Load(_name,typeof(GameObject)),Vector3.zero,Quaternion.identity);
		car.name="Player";
		
		// initial segments generation
		
		sector = new Transform[road_length];
	
		carcam = GameObject.Find("CarCam").transform;
		
		// ui
        ugc = ((GameObject)Instantiate(Resources.Load("GUI/UIGameControl"))).GetComponent<UIGameControl>();
        ugc.gameObject.name = "UIGameControl";
		Instantiate(Resources.Load("GUI/Fader"));

        // segments generation
		int pp=0;
		// Lays segments end to end at z = 0, 200, 400 and so on, cycling through pattern; for
		// example, road_length 3 with 2 patterns gives patterns 0, 1, 0.
		for (int i = 0;i<road_length;i++)
		{
			sector[i] = Instantiate(pattern[pp]) as Transform;
			sector[i].position = new Vector3(0,0,(200*i));
			pp++; if (pp>=pattern.Length) pp=0;
		}
		

		if (GameObject.Find("view_obtacle")) {
			far_forest_obtacle ffo = (far_forest_obtacle)GameObject.Find ("view_obtacle").GetComponent (typeof(far_forest_obtacle));
			ffo.car = car.transform;
		}

		MidatorCarDamage cd = (MidatorCarDamage)car.GetComponent (typeof(MidatorCarDamage));
        if (cd)
            cd.Init();

		// camera
		gcam.InitCamera();
		
		// Lane count comes from digits in the first segment's name; later checks win, so a name
		// containing 2 and 4 gives 4, and a name with no such digit leaves rowNum at 0.
		if (sector[0].gameObject.name.Contains("1")) rowNum=1;
		if (sector[0].gameObject.name.Contains("2")) rowNum=2;
		if (sector[0].gameObject.name.Contains("3")) rowNum=3;
		if (sector[0].gameObject.name.Contains("4")) rowNum=4;
		if (sector[0].gameObject.name.Contains("5")) rowNum=5;
		
		Debug.Log("rowNum:"+rowNum);

        // Starts from extremes so any marker x inside ±100 replaces them; every vp1..vpN and
        // ovp1..ovpN object must exist, since Find returns null otherwise.
        this.max_left = 100;
        this.max_right = -100;
        for (int i = 1; i <= rowNum; i++)
        {
            float t = GameObject.Find("ovp" + i).transform.position.x;
            if (t < this.max_left) this.max_left = t;
            if (t > this.max_right) this.max_right = t;
            t = GameObject.Find("vp" + i).transform.position.x;
            if (t < this.max_left) this.max_left = t;
            if (t > this.max_right) this.max_right = t;
        }

        // Start position is CarStartPos x at z 100 if that object exists, else lane vp1 at z 0,
        // lifted one unit.
        if (GameObject.Find("CarStartPos"))
            car.transform.position = new Vector3(GameObject.Find("CarStartPos").transform.position.x, 0, 100) + Vector3.up;
        else
            car.transform.position = new Vector3(GameObject.Find("vp1").transform.position.x, 0, 0) + Vector3.up;
        ax = (AxisCarController)car.GetComponent(typeof(AxisCarController));
        dt = (Drivetrain)car.GetComponent(typeof(Drivetrain));
        // Read after positioning, because all progress is measured from this value.
        start_z = car.transform.position.z;
        axl = (Axles)car.GetComponent(typeof(Axles));

        ax.Init();
        ugc.Init();
        PlayerCarIsLoaded = true;

        // indicators
        DistanceI = (MidatorSmileStripe)GameObject.Find("DistanceIndicator").GetComponent(typeof(MidatorSmileStripe));
        SpeedI = (MidatorSmileStripe)GameObject.Find("SpeedIndicator").GetComponent(typeof(MidatorSmileStripe));

        DistanceI.Min = 0;
        DistanceI.Max = wayLength;
        MidatorNitroControl nc = (MidatorNitroControl)car.GetComponent(typeof(MidatorNitroControl));
        SpeedI.Min = 0; SpeedI.Max = nc.top_speed_simple;

        Transform sun = GameObject.Find("Light").transform;


        // STATIC texts
        t_speed = (TextFx.TextFxNative)GameObject.Find("t_speed").GetComponent(typeof(TextFx.TextFxNative));
        t_gear = (TextFx.TextFxNative)GameObject.Find("t_gear").GetComponent(typeof(TextFx.TextFxNative));
        t_distance = (TextFx.TextFxNative)GameObject.Find("t_distance").GetComponent(typeof(TextFx.TextFxNative));

        // Sized to CopCarsAt so Update can index both arrays in step.
        copCarStarted = new bool[CopCarsAt.Length];
		cops = (Cops)GameObject.Find("Cops").GetComponent(typeof(Cops));
		
		cops.SetPlayer(car);

        // Optional scene helpers; the presence of these named objects turns on the wheel effects.
        if (GameObject.Find("AddWheelDustToPlayer"))
			AddWheelDustToPlayer ();
		
		if (GameObject.Find("AddWheelPSToPlayer"))
			AddWheelPSToPlayer ();
	}
	
	
	void Update () 
	{
		// Only one segment slot is examined per frame, with cc cycling through 0..road_length-1.
		cc++;
		
		if (cc>road_length-1)
			cc = 0;
		
		// infinity
		if (car.transform.position.z - sector[cc].position.z>200)
		{
			// Special segments are replaced by pattern[0] at the same spot before moving, so they
			// appear only once.
			if (sector[cc].tag == "segment_special")
			{
				Vector3 sp = new Vector3(sector[cc].position.x,sector[cc].position.y,sector[cc].position.z);
				Destroy(sector[cc].gameObject);
				sector[cc] = null;
				sector[cc] = Instantiate(pattern[0]) as Transform;
				sector[cc].position = sp;
			}
			
			// Jumping by road_length*200 places it just past the last one; for example, with 3
			// segments at 0, 200 and 400, the one at 0 moves to 600.
			sector[cc].position+=new Vector3(0,0,road_length*200);
			
			if (car.transform.position.z>SO_distance)
			{
				SO_distance = SO_distance+SO_distance;
	
				Vector3 sp = new Vector3(sector[cc].position.x,sector[cc].position.y,sector[cc].position.z);
				Destroy(sector[cc].gameObject);
				sector[cc] = null;
				sector[cc] = Instantiate(pattern_so) as Transform;
				sector[cc].position = sp;
			}

		}
		
		// Exit End
        if (!start_exit)
        {
            // Finishing requires covering wayLength without being wasted.
            if (car.transform.position.z - start_z > wayLength && !wasted)
            {

                start_exit = true;
		
				// The level counter advances; past 4 it sets an unlock flag, and past 9 it wraps
				// to 1 and fades to a fixed scene instead of the menu.
				int cur = PlayerPrefs.GetInt("CurrentLevel", 1);
	            cur++;

				string targetLevel = "menu";
						
				Fader fa = (Fader)GameObject.Find("Fader").GetComponent(typeof(Fader));

	            if (cur>4)
	                PlayerPrefs.SetInt("Bugatti", 1);

	            if (cur > 9)
	            {
	            	cur = 1;
	                PlayerPrefs.SetInt("CurrentLevel", cur);
					fa.FadeOut("namibia");
	            }
	            else
	            {
	            	PlayerPrefs.SetInt("CurrentLevel", cur);
	            
					if (cur>4)
						PlayerPrefs.SetInt("Bugatti", 1);
					
					fa.FadeOut(targetLevel);
				}
			}
		}
		
		// wasted
		if (wasted)
         { 
             // While wasted, the distance stripe fills toward Max-1 at half its range per second;
             // with Min 0 and Max 200000 that is about 100000 per second, so it fills in about 2
             // s, while the red fade colour loses alpha over 2 s.
             dv = DistanceI.Value;
             dm = DistanceI.Max - 1;
             if (dv < dm)
                 dv += (dm - DistanceI.Min) * Time.deltaTime * 0.5f;
             if (dv > dm) dv = dm;
             DistanceI.Value = dv;
             DistanceI.fade1 = true;

             if ((Time.timeSinceLevelLoad - wasted_time) < 2.0f)
             {
                 DistanceI.fadeColor1 = new Color(1, 0, 0, 1 - (Time.timeSinceLevelLoad - wasted_time) / 2);
             }
             // Lets the engine stall and zeroes rpm, once.
             if (!dt.canStall)
             {
                 dt.canStall = true;
                 dt.rpm = 0;
             }

         }
         else
		 {
             DistanceI.Value = car.transform.position.z - start_z;
		 }
		
		// always
		
		SpeedI.SetValue(dt.velo*3.6f);
		DistanceI.UpdateValue();
        if (!wasted) SpeedI.UpdateValue();
        t_speed.Text = Mathf.Round(dt.velo * 3.6f).ToString();
		// Both numbers drop offsets; for example, gear 3 with 7 ratios shows "2 / 5".
		t_gear.Text = Mathf.Round(dt.gear-1).ToString()+" / "+Mathf.Round(dt.gearRatios.Length-2).ToString();
		// Whole km travelled against the total; 12600 units of 200000 shows "13 / 200 km".
		t_distance.Text = Mathf.Round((car.transform.position.z - start_z)/1000).ToString()+" / "+Mathf.Round(wayLength/1000).ToString()+" km";
		
        DistanceI.UpdateColor();
        if (!wasted)
            SpeedI.UpdateColor();
		
		// hit vehicles
		if (PlayerCarIsLoaded)
			PlayerSpeed = dt.velo;
		
		// cops
		for (int i = 0; i < CopCarsAt.Length;i++)
		{
			if (!copCarStarted[i])
			{
				if (car.transform.position.z>CopCarsAt[i] && !wasted)
				{
					copCarStarted[i] = true;
					cops.AddCar(rowNum,this.max_left,this.max_right);
				}
			}
		}

	}

    public void SetStripeFade1(bool fade1, Color fadeColor,float proportion)
    {

        SpeedI.fade1 = fade1;
        // A proportion of 0 keeps defaultColor and 1 gives fadeColor, blending in between.
        SpeedI.fadeColor1 = Color.Lerp(SpeedI.defaultColor, fadeColor, proportion);
    }
	
	public void SetWasted()
	{
        wasted = true;
        SpeedI.gameObject.SetActive(false);
        t_speed.gameObject.SetActive(false);
        t_wasted.SetActive(true);
        DistanceI.fade1 = true;
        DistanceI.fadeColor1 = Color.red;
        // Stores the time so Update can fade the red over two seconds.
        wasted_time = Time.timeSinceLevelLoad;

	}


	
	public void ReplayClick()
	{
	    SpeedI.gameObject.SetActive(true);
            t_speed.gameObject.SetActive(true);
            t_wasted.SetActive(false);
            DistanceI.fade1 = false;
            DistanceI.fadeColor1 = Color.blue;
            wasted_time = 0;

            // Puts the car back in lane vp1 at its current z, stops it and restarts the engine;
            // wasted is cleared last so the FlyOutside check still sees it.
            car.transform.position = new Vector3(GameObject.Find("vp1").transform.position.x, 0.5f, car.transform.position.z);
            car.transform.eulerAngles = new Vector3(0, 0, 1);
            car.rigidbody.velocity = Vector3.zero;

            dt.automatic = true;
            dt.autoReverse = true;
            dt.gear = 1;
            dt.StartEngine();
            ax.wasted = false;
            ugc.SwitchMode(UIGameControl.UIControlMode.ucmCarGame);
            if (wasted)
            {
                gcam.mode = GameCamera.CameraMode.FlyOutside;
            }
            gcam.RestoreCam2();
            gcam.SwitchView();


            wasted = false;
	}
	
	void FixedUpdate()
	{
		// Adds z velocity per physics step, so reversing lowers it and checks fire only after 30
		// units of net forward travel.
		vc += car.rigidbody.velocity.z*Time.deltaTime;
		if (vc>30)
		{
			vc = 0;
			if (Random.Range(0.0f,1.0f)<vehicle_density_30m)
				AddVehicle();
		}
		
	}
	
	void AddVehicle()
	{
		float side;
		float x_pos;
		// Half the time a same-direction lane (vp) with direction 1, otherwise an oncoming lane
		// (ovp) with -1; the lane index runs 1..rowNum because the int Range excludes its upper
		// bound.
		if (Random.Range(0,10)<5)
		{
			side = 1.0f;
			x_pos = GameObject.Find("vp"+Random.Range(1,rowNum+1).ToString()).transform.position.x;
		}
		else 
		{
			x_pos = GameObject.Find("ovp"+Random.Range(1,rowNum+1).ToString()).transform.position.x;
			side = -1.0f;
		}
		
		// conflict
		RaycastHit hit;
		// Spawns 400 units ahead; a 20-unit ray starting 10 units beyond that along side and
		// casting back skips the spawn if something is already there.
		float vehz = car.transform.position.z+400;
		if (!Physics.Raycast(new Vector3(x_pos,0.5f,vehz+side*10.0f),new Vector3(0,0,-side),out hit, 20))
		{
			
			if (vehz-car.transform.position.z<500)
			{	
				Vector3 nv = new Vector3(x_pos,0,vehz);
				Transform cs = (Transform)Instantiate(vehicle_sample[newVehNumber()]);
				cs.position = nv + Vector3.up*0.2f;
				
				// Yaw is 0 for side 1 and 180 for side -1, so the vehicle faces along its lane.
				cs.rotation = Quaternion.Euler(0f,90f-side*90f,0f);
				
				Vehicle veh = (Vehicle)cs.gameObject.GetComponent(typeof(Vehicle));
				
				veh.start_x = cs.transform.position.x;
				veh.direction = side;
				veh.Init();
				
			}
		}
	
		
	}
	
	int newVehNumber() {
		// Uniform index over vehicle_sample; the int Range excludes the upper bound.
		return Random.Range(0,vehicle_sample.Length);
	}
	
	void AddWheelDustToPlayer()
	{
		AddWheelDustToPlayer a = (AddWheelDustToPlayer)GameObject.Find ("AddWheelDustToPlayer").GetComponent (typeof(AddWheelDustToPlayer));
		a.AddWheelDustEmittersToPlayer ();
	}
	
	void AddWheelPSToPlayer()
	{
		AddWheelPSToPlayer a = (AddWheelPSToPlayer)GameObject.Find ("AddWheelPSToPlayer").GetComponent (typeof(AddWheelPSToPlayer));
		a.AddWheelPsToPlayer ();
	}
}
