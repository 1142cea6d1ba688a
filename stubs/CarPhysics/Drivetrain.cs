// Stand-in for the bought vehicle-physics package's Drivetrain, in its simplest form: throttle
// through the gear accelerates the car's Rigidbody along its forward axis, brake slows it, rpm
// follows speed and gear, and the automatic box shifts by rpm.
using UnityEngine;

public class Drivetrain : MonoBehaviour
{
	// gear 0 is reverse, 1 neutral, 2 and up forward.
	public int gear = 1;
	public float[] gearRatios = { -3.5f, 0f, 3.5f, 2.3f, 1.7f, 1.3f, 1f };
	public float maxRPM = 7000;
	public float minRPM = 800;
	public float rpm = 800;
	public bool shifter;
	public bool automatic = true;
	public bool autoReverse = true;
	public bool canStall;
	public float powerMultiplier = 1;
	[HideInInspector] public float velo, velo_accel, lastShiftTime;
	[HideInInspector] public float throttle, brake;

	public void StartEngine()
	{
		rpm = minRPM;
	}

	public void Shift(int targetGear)
	{
		if (targetGear < 0 || targetGear >= gearRatios.Length) return;
		gear = targetGear;
		lastShiftTime = Time.time;
	}

	void FixedUpdate()
	{
		Rigidbody body = rigidbody;
		Vector3 forward = transform.forward;
		float v = Vector3.Dot(body.velocity, forward);
		bool running = !(canStall && rpm == 0);
		float gas = throttle, stop = brake;
		// In reverse the pedals swap: brake drives backwards and throttle stops the car.
		if (gear == 0) { gas = brake; stop = throttle; }
		if (automatic && running)
		{
			if (gear == 1 && gas > 0) Shift(2);
			else if (gear >= 2 && rpm > maxRPM * 0.9f && gear < gearRatios.Length - 1) Shift(gear + 1);
			else if (gear > 2 && rpm < maxRPM * 0.35f) Shift(gear - 1);
			else if (autoReverse && gear >= 1 && brake > 0 && throttle == 0 && Mathf.Abs(v) < 0.5f) Shift(0);
			else if (autoReverse && gear == 0 && throttle > 0 && Mathf.Abs(v) < 0.5f) Shift(2);
		}
		// The engine's own limiter: no drive at maxRPM.
		float accel = running && rpm < maxRPM ? gas * powerMultiplier * 2.5f * gearRatios[gear] : 0;
		float slow = stop * 10f + 0.0004f * v * v + 0.1f;
		float nv = v + accel * Time.deltaTime;
		nv = nv > 0 ? Mathf.Max(0, nv - slow * Time.deltaTime) : Mathf.Min(0, nv + slow * Time.deltaTime);
		velo_accel = (nv - v) / Time.deltaTime;
		velo = nv;
		body.velocity = forward * nv;
		if (running)
			rpm = Mathf.Max(minRPM, Mathf.Abs(nv * gearRatios[gear]) * 100f);
	}
}
