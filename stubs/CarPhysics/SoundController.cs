// Stand-in for the bought vehicle-physics package's SoundController: the engine's throttle sound,
// whose volume follows the throttle times mufflerVolume. Nothing is heard.
using UnityEngine;

public class SoundController : MonoBehaviour
{
	public float mufflerVolume = 1;
	public float muffler_vol_in_car = 0.3f;
	public float muffler_vol_out_car = 1;
	[HideInInspector] public AudioSource engineThrottleSource;
	Drivetrain drivetrain;

	void Start()
	{
		drivetrain = (Drivetrain)GetComponent(typeof(Drivetrain));
		engineThrottleSource = gameObject.AddComponent<AudioSource>();
		engineThrottleSource.Play();
	}

	void Update()
	{
		engineThrottleSource.volume = drivetrain.throttle * mufflerVolume;
	}
}
