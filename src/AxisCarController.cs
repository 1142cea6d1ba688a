/*
 * Turns the player's pedal flags, steer buttons, device tilt or editor keys into drivetrain input,
 * and also drives light modes, a reflection tint, a rev-limit stripe and crash detection for the
 * car. Start caches the scene light, sound and nitro components and sets a per-scene cubemap on
 * the reflection materials. Init must run before the stripe code in Update and before
 * GetPlayerInput, because it fills dt, hw and tr, which both read. Each frame Update ramps the
 * steer-button values and updates the stripe, FixedUpdate eases si back to zero, and the GetInput
 * override forwards to GetPlayerInput.
 */
using UnityEngine;

public class AxisCarController : CarController
{
	public string throttleAxis = "Throttle";

	public string brakeAxis = "Brake";

	public string steerAxis = "Horizontal";

	public string accelAxis = "Vertical";

	public string handbrakeAxis = "Handbrake";

	public string clutchAxis = "Clutch";

	public string shiftUpButton = "ShiftUp";

	public string shiftDownButton = "ShiftDown";

	public string startEngineButton = "StartEngine";

	/// <summary>
	/// Multiplier from si to steerInput.
	/// </summary>
	public float steerK = 1f;

	public Transform Spotlight;

	public Transform SpotlightFar;

	/// <summary>
	/// One-shot gear offset: if the gear is 3 and this is -1, the next GetPlayerInput call targets
	/// gear 2 and then resets this to 0.
	/// </summary>
	public int gearDelta;

	[HideInInspector]
	public float si;

	[HideInInspector]
	public float si_left = 0f;

	[HideInInspector]
	public float si_right = 0f;

	[HideInInspector]
	public bool left_pressed;

	[HideInInspector]
	public bool right_pressed;

	public bool correct_si;

	private float sens;

	private Drivetrain dt;

	public GameObject[] front_lights;

	public GameObject[] back_lights;

	public MeshRenderer[] Inside_meshes;

	public MeshRenderer[] Outside_meshes;

	/// <summary>
	/// One-shot request, cleared in GetPlayerInput, to advance to the next light mode.
	/// </summary>
	public bool NeedSwitchLight;

	public Transform CamP1;

	public Transform CamP2;

	private Transform cam;

	private Transform carcam;

	public int lightMode;

	public Material[] lightMaterials;

	public float LightMaterialsEmissionK = 1f;

	public Material[] reflectionMaterials;

	public Color c;

	private bool CanControl = true;

	private float agression;

	private float curAngle;

	private Vector3 targetPosition;

	private Vector3 reverseStartPosition;

	private float[] AgressionToPlayer;

	private GameObject[] enemy;

	private int target;

	private float desireRotate;

	private float desireAccelerate;

	private Transform tr;

	public string Opponent_Name_RU;

	public string Opponent_Name_EN;

	public float Gearbox_Condition;

	public float Engine_Condition;

	public string BreakMessageRU;

	public string BreakMessageEN;

	[HideInInspector]
	public bool breakMessageTranslated;

	private float CarStackTime;

	private float veloMagnitude;

	private Way hw;

	private float AccelerometerUpdateInterval = 0.0166666675f;

	private float LowPassKernelWidthInSeconds = 1f;

	private float LowPassFilterFactor;

	private Light l;

	private bool isPlayable;

	private SoundController sc;

	public float AccelForce;

	public Transform Hands;

	public bool throttle_pedal;

	public bool brake_pedal;

	public bool wasted;

	private Color max_rpm_color;

	private Color max_rpm_color_nitro;

	private MidatorNitroControl nc;

	private float acc;

	private void CalculateP3Position()
	{
	}

	private void Start()
	{
		l = GameObject.Find("Light").light;
		AccelForce = PlayerPrefs.GetFloat("AccelForce", 1f);
		// The GameObject converts to true only when an object named "way" exists; without it the
		// base Update and the stripe code are skipped.
		isPlayable = GameObject.Find("way");
		LowPassFilterFactor = AccelerometerUpdateInterval / LowPassKernelWidthInSeconds;
		base.Start();
		// The cubemap is looked up by the loaded scene's name, so each scene needs a matching
		// asset under Resources/Cubemaps.
		Cubemap cubemap = (Cubemap)Resources.Load("Cubemaps/" + Application.loadedLevelName);
		for (int i = 0; i < reflectionMaterials.Length; i++)
		{
			reflectionMaterials[i].SetTexture("_Cube", cubemap);
		}
		sc = (SoundController)base.gameObject.GetComponent(typeof(SoundController));
		max_rpm_color = new Color(1f, 0f, 0f, 1f);
		max_rpm_color_nitro = new Color(0f, 1f, 1f, 1f);
		Debug.Log("AxisCarController.Start()");
		nc = (MidatorNitroControl)base.gameObject.GetComponent(typeof(MidatorNitroControl));
	}

	public void Init()
	{
		Debug.Log(base.gameObject.name + ".Init");
		if (GameObject.Find("way"))
		{
			hw = (Way)GameObject.Find("way").GetComponent(typeof(Way));
		}
		dt = (Drivetrain)base.gameObject.GetComponent(typeof(Drivetrain));
		sens = PlayerPrefs.GetFloat("SENS", 1f);
		tr = base.gameObject.transform;
		// Starts with dash, near and far lights all off, which matches light mode 0.
		SetCarLight(false, false, false);
		cam = GameObject.Find("Camera").transform;
		if (GameObject.Find("way"))
		{
			// CarCam is only looked up when "way" exists, so in other scenes carcam stays null.
			carcam = GameObject.Find("CarCam").transform;
		}
	}

	private void Update()
	{
		if (isPlayable)
		{
			base.Update();
		}
		UpdateReflections();
		if (left_pressed)
		{
			si_left += Time.deltaTime * 0.4f;
			if (si_left > 1f)
			{
				si_left = 1f;
			}
		}
		else
		{
			si_left -= Time.deltaTime;
			if (si_left < 0f)
			{
				si_left = 0f;
			}
		}
		if (right_pressed)
		{
			si_right += Time.deltaTime * 0.4f;
			if (si_right > 1f)
			{
				si_right = 1f;
			}
		}
		else
		{
			si_right -= Time.deltaTime;
			if (si_right < 0f)
			{
				si_right = 0f;
			}
		}
		// After a crash, or with no "way" in the scene, the steer buttons still ramp, but the rev
		// stripe is not updated.
		if (wasted || !isPlayable)
		{
			return;
		}
		// Above 80% of max RPM the fade is (rpm - 0.8·max) / (0.2·max): with max 7000 and rpm 6300
		// that gives 700/1400 = 0.5, reaching 1 at max RPM. The stripe is cyan while nitro remains
		// and red otherwise.
		if (nc.nitro > 0f)
		{
			if (dt.rpm > dt.maxRPM * 0.8f)
			{
				hw.SetStripeFade1(fade1: true, max_rpm_color_nitro, (dt.rpm - dt.maxRPM * 0.8f) / (dt.maxRPM * 0.2f));
			}
			else
			{
				hw.SetStripeFade1(fade1: false, max_rpm_color_nitro, 0f);
			}
		}
		else if (dt.rpm > dt.maxRPM * 0.8f)
		{
			hw.SetStripeFade1(fade1: true, max_rpm_color, (dt.rpm - dt.maxRPM * 0.8f) / (dt.maxRPM * 0.2f));
		}
		else
		{
			hw.SetStripeFade1(fade1: false, max_rpm_color, 0f);
		}
	}

	private void FixedUpdate()
	{
		base.FixedUpdate();
		if (correct_si)
		{
			// With sens 1 and a 0.02 s step, si moves 2% of the remaining distance toward 0 on
			// each step.
			si = Mathf.Lerp(si, 0f, sens * Time.deltaTime);
		}
	}

	private void UpdateReflections()
	{
		ComputeColor();
		for (int i = 0; i < reflectionMaterials.Length; i++)
		{
			reflectionMaterials[i].SetColor("_ReflectColor", c);
		}
	}

	protected override void GetInput(out float throttleInput, out float brakeInput, out float steerInput, out float handbrakeInput, out float clutchInput, out bool startEngineInput, out int targetGear)
	{
		GetPlayerInput(out throttleInput, out brakeInput, out steerInput, out handbrakeInput, out clutchInput, out startEngineInput, out targetGear);
	}

	private void LightControlComputer()
	{
		for (int i = 0; i < front_lights.Length; i++)
		{
			// Turns every front light on.
			front_lights[i].SetActive(true);
		}
		for (int j = 0; j < back_lights.Length; j++)
		{
		}
	}

	public void SetMeshes(bool Inside, bool enabled)
	{
		if (Inside)
		{
			foreach (MeshRenderer meshRenderer in Inside_meshes)
			{
				meshRenderer.enabled = enabled;
			}
			return;
		}
		foreach (MeshRenderer meshRenderer in Outside_meshes)
		{
			meshRenderer.enabled = enabled;
		}
	}

	private void SwitchLight()
	{
		// Cycles 0 → 1 → 2 → 3 → 0: off, dash only, dash with near beam, dash with far beam.
		lightMode++;
		if (lightMode > 3)
		{
			lightMode = 0;
		}
		switch (lightMode)
		{
			case 0:
				SetCarLight(dash: false, near: false, far: false);
				break;
			case 1:
				SetCarLight(dash: true, near: false, far: false);
				break;
			case 2:
				SetCarLight(dash: true, near: true, far: false);
				break;
			case 3:
				SetCarLight(dash: true, near: false, far: true);
				break;
		}
	}

	private void SetCarLight(bool dash, bool near, bool far)
	{
		for (int i = 0; i < lightMaterials.Length; i++)
		{
			lightMaterials[i].SetFloat("_EmissionLM", dash ? LightMaterialsEmissionK : 0f);
		}
		Spotlight.gameObject.SetActive(near);
		SpotlightFar.gameObject.SetActive(far);
	}

	protected void GetPlayerInput(out float throttleInput, out float brakeInput, out float steerInput, out float handbrakeInput, out float clutchInput, out bool startEngineInput, out int targetGear)
	{
		// By default the car keeps its current gear.
		targetGear = drivetrain.gear;
		if (brake_pedal)
		{
			brakeInput = 1f;
		}
		else
		{
			brakeInput = 0f;
		}
		if (throttle_pedal)
		{
			throttleInput = 1f;
		}
		else
		{
			throttleInput = 0f;
		}
		// Acts as a rev limiter: at or above maxRPM the throttle is cut even if the pedal is down.
		if (dt.rpm < dt.maxRPM)
		{
			if (throttle_pedal)
			{
				throttleInput = 1f;
			}
			else
			{
				throttleInput = 0f;
			}
		}
		else
		{
			throttleInput = 0f;
		}
		// More than 2 units outside the road bounds cuts throttle and targets gear 0, the index
		// the shifter block gives the reverse button. For example, with max_left at -5, a car at x
		// = -7.5 is cut. Scene "way9" is exempt.
		if (throttleInput > 0f && Application.loadedLevelName != "way9" && (tr.position.x < hw.max_left - 2f || tr.position.x > hw.max_right + 2f))
		{
			throttleInput = 0f;
			targetGear = 0;
		}
		// A wasted car gets full brake and no throttle.
		if (wasted)
		{
			throttleInput = 0f;
			brakeInput = 1f;
		}
		// In the editor the vertical axis overrides the pedal results above: positive values
		// become throttle, and otherwise brake is set to -acc, so at 0 it clears brake_pedal's
		// brake.
		if (Application.platform == RuntimePlatform.WindowsEditor)
		{
			si = Input.GetAxisRaw(steerAxis);
			acc = Input.GetAxisRaw(accelAxis);
			if (acc > 0f)
			{
				throttleInput = acc;
			}
			else
			{
				brakeInput = -acc;
			}
			if (Input.GetKeyUp(KeyCode.UpArrow))
			{
				targetGear++;
			}
			if (Input.GetKeyUp(KeyCode.DownArrow))
			{
				targetGear--;
			}
		}
		else if (Application.platform == RuntimePlatform.Android)
		{
			// On Android, tilt drives steering directly and shifting uses the named buttons.
			si = Input.acceleration.x;
			if (Input.GetButtonDown(shiftUpButton))
			{
				targetGear++;
			}
			if (Input.GetButtonDown(shiftDownButton))
			{
				targetGear--;
			}
		}
		steerInput = si * steerK;
		handbrakeInput = Input.GetAxisRaw(handbrakeAxis);
		clutchInput = Input.GetAxisRaw(clutchAxis);
		startEngineInput = Input.GetButton(startEngineButton);
		// A pending gearDelta overrides any key or button shift made earlier in this call.
		if (gearDelta != 0)
		{
			targetGear = drivetrain.gear + gearDelta;
			gearDelta = 0;
		}
		if (NeedSwitchLight)
		{
			NeedSwitchLight = false;
			SwitchLight();
		}
		// With an H-pattern shifter, the held button maps to gear index 0 for reverse, 1 for
		// neutral and 2–7 for first to sixth. With no button held the target is neutral, which
		// overrides every earlier gear choice.
		if (drivetrain.shifter)
		{
			if (Input.GetButton("reverse"))
			{
				targetGear = 0;
			}
			else if (Input.GetButton("neutral"))
			{
				targetGear = 1;
			}
			else if (Input.GetButton("first"))
			{
				targetGear = 2;
			}
			else if (Input.GetButton("second"))
			{
				targetGear = 3;
			}
			else if (Input.GetButton("third"))
			{
				targetGear = 4;
			}
			else if (Input.GetButton("fourth"))
			{
				targetGear = 5;
			}
			else if (Input.GetButton("fifth"))
			{
				targetGear = 6;
			}
			else if (Input.GetButton("sixth"))
			{
				targetGear = 7;
			}
			else
			{
				targetGear = 1;
			}
		}
	}

	/// <summary>
	/// Adds time while more than 0.1 of acceleration is wanted but speed is under 0.2, and resets
	/// it only above speed 7, so between those speeds the timer holds. Returns true once more than
	/// 1 s has built up.
	/// </summary>
	private bool CarIsStuck()
	{
		if (Mathf.Abs(desireAccelerate) > 0.1f && veloMagnitude < 0.2f)
		{
			CarStackTime += Time.deltaTime;
		}
		if (veloMagnitude > 7f)
		{
			CarStackTime = 0f;
		}
		if (CarStackTime > 1f)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Clamps to [-1, 1].
	/// </summary>
	public float LimitAbs1(float inAhead)
	{
		if (inAhead < -1f)
		{
			return -1f;
		}
		if (inAhead > 1f)
		{
			return 1f;
		}
		return inAhead;
	}

	/// <summary>
	/// Positive when targetDir lies to the right of fwd about up, negative to the left. The size
	/// grows with both vectors' lengths and the sine of the angle between them.
	/// </summary>
	public float AngleDir(Vector3 fwd, Vector3 targetDir, Vector3 up)
	{
		Vector3 lhs = Vector3.Cross(fwd, targetDir);
		return Vector3.Dot(lhs, up);
	}

	private void OnCollisionEnter(Collision collision)
	{
		if (wasted)
		{
			return;
		}
		Debug.Log("thisCollider:" + collision.contacts[0].thisCollider.gameObject.tag);
		Debug.Log("orherCollider:" + collision.contacts[0].otherCollider);
		Debug.Log("orherCollider.layer=" + collision.contacts[0].otherCollider.gameObject.layer);
		// Contacts with layer 8 are scaled by 0.01. Because kf is applied to both relVel and
		// power, the power shrinks by 0.0001 overall.
		float kf = 1f;
		if (collision.contacts[0].otherCollider.gameObject.layer == 8)
		{
			kf = 0.01f;
			Debug.Log("kf is low!");
		}
		Vector3 relVel = kf * collision.relativeVelocity;
		Vector3 impactDir = base.transform.position - collision.contacts[0].point;
		// Impact speed times the cosine between the contact normal and the direction from the
		// contact point to the car's centre.
		float power = kf * relVel.magnitude * Vector3.Dot(collision.contacts[0].normal, impactDir.normalized);
		// Only a hit on a collider tagged "Core" with power above 20 wrecks the car.
		if (collision.contacts[0].thisCollider.gameObject.tag != "Core" || power <= 20f)
		{
			return;
		}
		GameCamera gameCamera = (GameCamera)GameObject.Find("Camera").GetComponent(typeof(GameCamera));
		gameCamera.col1 = tr;
		gameCamera.col2 = tr;
		gameCamera.FlyAhead();
		// Setting wasted stops later collisions from running this code and stops Update's stripe
		// code.
		wasted = true;
		UIGameControl ugc = (UIGameControl)GameObject.Find("UIGameControl").GetComponent(typeof(UIGameControl));
		ugc.SwitchMode(UIGameControl.UIControlMode.ucmWasted);
		Drivetrain drivetrain = (Drivetrain)base.gameObject.GetComponent(typeof(Drivetrain));
		// Automatic shifting and auto-reverse are switched off for the wrecked car.
		drivetrain.automatic = false;
		drivetrain.autoReverse = false;
		hw.SetWasted();
	}

	protected bool TargetNear()
	{
		// True within 2 units of targetPosition.
		return (targetPosition - base.transform.position).magnitude < 2f;
	}

	public void BrakeInput()
	{
		CanControl = false;
	}

	private void ComputeColor()
	{
		// Each channel is (half the scene light plus ambient) × 0.38: a white light with 0.2 grey
		// ambient gives (0.5 + 0.2) × 0.38 = 0.266.
		c = new Color((l.color.r / 2f + RenderSettings.ambientLight.r) * 0.38f, (l.color.g / 2f + RenderSettings.ambientLight.g) * 0.38f, (l.color.b / 2f + RenderSettings.ambientLight.b) * 0.38f);
	}
}
