// Stand-in for the bought vehicle-physics package's CarController: reads the inputs through
// GetInput each frame and applies them to the Drivetrain and the car's heading.
using UnityEngine;

public abstract class CarController : MonoBehaviour
{
	protected Drivetrain drivetrain;
	float throttle, brake, steer;

	protected void Start()
	{
		drivetrain = (Drivetrain)GetComponent(typeof(Drivetrain));
	}

	protected void Update()
	{
		GetInput(out throttle, out brake, out steer, out float handbrake, out float clutch, out bool startEngine, out int targetGear);
		if (startEngine)
			drivetrain.StartEngine();
		if (targetGear != drivetrain.gear)
			drivetrain.Shift(targetGear);
	}

	protected void FixedUpdate()
	{
		drivetrain.throttle = throttle;
		drivetrain.brake = brake;
		// Steering turns the car about its up axis, faster with speed up to 10 m/s: 20 degrees a
		// second at full lock.
		transform.RotateAround(Vector3.up, steer * 2f * Mathf.Min(Mathf.Abs(drivetrain.velo), 10f) * Time.deltaTime * Mathf.Deg2Rad);
	}

	protected abstract void GetInput(out float throttleInput, out float brakeInput, out float steerInput, out float handbrakeInput, out float clutchInput, out bool startEngineInput, out int targetGear);
}
