/*
 * Checks race scenes built by Race(): road sectors, car setup, pedals, steering, gears, lights,
 * input on each platform, the rev limiter, the off-road rule, sector recycling, traffic, cops, HUD
 * text and the finish. SectorsZ lists the sorted z of every active object with a given name, so
 * tests can see which road pieces exist after the car is moved. Many tests teleport the car by
 * setting its transform, then run a short time so the scene can react.
 */
using System.Linq;
using TextFx;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RaceTests : GameTest
{
	/// <summary>
	/// Positions of every active object with the given name, sorted by z, so the lists compare in a
	/// fixed order.
	/// </summary>
	static float[] SectorsZ(string name) => Host.Active<Transform>().Where(t => t.name == name).Select(t => t.position.z).OrderBy(z => z).ToArray();

	[Fact]
	public void StartBuildsRoadCarUiCameraHudCopsAndWheelEffects()
	{
		Way w = Race();
		Assert.Same(w.car, Find("Player"));
		// The car starts in the first lane at x = 2, on three road sectors 200 units apart, with
		// three rows and side limits of ±10.
		Assert.Equal(new Vector3(2, 1, 0), w.car.transform.position);
		Assert.Equal(new[] { 0f, 200f, 400f }, SectorsZ("road3(Clone)"));
		Assert.Equal((3, -10f, 10f), (w.rowNum, w.max_left, w.max_right));
		Assert.True(Find("CarGamePanel") && !Find("WastedPanel") && Find("Fader"));
		// The distance stripe spans 2000 units and the speed stripe 200.
		Assert.Equal(2000f, Find<MidatorSmileStripe>("DistanceIndicator").Max);
		Assert.Equal(200f, Find<MidatorSmileStripe>("SpeedIndicator").Max);
		AxisCarController ax = w.car.GetComponent<AxisCarController>();
		Assert.True(ax.Outside_meshes[0].enabled && !ax.Inside_meshes[0].enabled);
		// There is one dust emitter per wheel. Wheel_RR counts as 3 transforms because
		// GetComponentsInChildren includes the wheel itself.
		Assert.Equal(4, w.car.GetComponent<WheelsDust>().emitters.Length);
		Assert.Equal(3, Find("Wheel_RR").GetComponentsInChildren<Transform>().Length);

		// with no CarStartPos and no traffic the car starts in the first lane too
		Host.Load("way1");
		Find<Way>("way").vehicles = false;
		Host.Frame();
		Assert.Equal(new Vector3(2, 1, 0), Find("Player").transform.position);
	}

	[Fact]
	public void PedalsDriveShiftUpAndBrake()
	{
		Way w = Race();
		Drivetrain dt = w.car.GetComponent<Drivetrain>();
		Tap("UIGameControl", "ThrottleDown");
		Host.Run(6);
		// Six seconds of throttle with the automatic gearbox reach above 25 m/s and a gear higher
		// than 3.
		Assert.True(dt.velo > 25 && dt.gear > 3, dt.velo + " " + dt.gear);
		Assert.True(w.car.transform.position.z > 100);
		float v = dt.velo;
		Tap("UIGameControl", "ThrottleUp");
		Tap("UIGameControl", "BrakeDown");
		Host.Run(1);
		// One second of braking must shed more than 8 m/s.
		Assert.True(dt.velo < v - 8);
	}

	[Fact]
	public void SteerButtonsRampAndMoveTheCarAcrossLanes()
	{
		Way w = Race();
		AxisCarController ax = w.car.GetComponent<AxisCarController>();
		Tap("UIGameControl", "ThrottleDown");
		Host.Run(3);
		Tap("UIGameControl", "RightDown");
		Host.Run(1);
		// Holding right for one second brings the steering input to about 0.4. Releasing it for
		// one second returns it to 0, and holding left for three seconds saturates it at -1.
		Assert.Equal(0.4f, ax.si, 1);
		Tap("UIGameControl", "RightUp");
		Host.Run(1);
		Assert.Equal(0f, ax.si);
		Assert.True(w.car.transform.position.x > 4, w.car.transform.position.ToString());
		Tap("UIGameControl", "LeftDown");
		Host.Run(3);
		Assert.Equal(-1f, ax.si);
	}

	[Fact]
	public void GearAndLightButtons()
	{
		Way w = Race();
		Drivetrain dt = w.car.GetComponent<Drivetrain>();
		AxisCarController ax = w.car.GetComponent<AxisCarController>();
		dt.automatic = false;
		Tap("UIGameControl", "GearUp");
		Host.Frame();
		Tap("UIGameControl", "GearUp");
		Host.Frame();
		// Two GearUp taps from the starting gear give gear 3, and GearDown gives 2.
		Assert.Equal(3, dt.gear);
		Tap("UIGameControl", "GearDown");
		Host.Frame();
		Assert.Equal(2, dt.gear);
		// Light clicks cycle through states: after three clicks only the far beam is on and the
		// emission is 1, and a fourth click turns everything off.
		for (int i = 0; i < 3; i++) { Tap("UIGameControl", "LightsClick"); Host.Frame(); }
		Assert.True(!ax.Spotlight.gameObject.activeSelf && ax.SpotlightFar.gameObject.activeSelf);
		Assert.Equal(1f, ax.lightMaterials[0].values["_EmissionLM"]);
		Tap("UIGameControl", "LightsClick");
		Host.Frame();
		Assert.True(!ax.Spotlight.gameObject.activeSelf && !ax.SpotlightFar.gameObject.activeSelf);
		Assert.Equal(0f, ax.lightMaterials[0].values["_EmissionLM"]);
	}

	[Fact]
	public void KeyboardInTheEditorAndTiltOnAndroid()
	{
		// In the editor the car reads the keyboard axes. On Android it reads tilt, so an
		// acceleration with x = -1 steers to the left (yaw between 270 and 360).
		Application.platform = RuntimePlatform.WindowsEditor;
		Way w = Race();
		Input.axes["Vertical"] = 1;
		Input.axes["Horizontal"] = 1;
		Host.Run(2);
		Assert.True(w.car.GetComponent<Drivetrain>().velo > 5);
		Assert.InRange(w.car.transform.eulerAngles.y, 1, 90);
		Input.axes.Clear();
		Application.platform = RuntimePlatform.Android;
		Input.acceleration = new Vector3(-1, 0, 0);
		Host.Run(2);
		Assert.InRange(w.car.transform.eulerAngles.y, 270, 360);
	}

	[Fact]
	public void RevLimiterCutsThrottleAndTurnsTheStripeRed()
	{
		Way w = Race();
		Drivetrain dt = w.car.GetComponent<Drivetrain>();
		dt.automatic = false;
		Tap("UIGameControl", "GearUp");
		Tap("UIGameControl", "ThrottleDown");
		Host.Run(5);
		// Held in low gear, the speed settles between 19 and 21 m/s. Within ten frames the limiter
		// cuts throttle to zero at least once, and the speed stripe flashes red.
		Assert.InRange(dt.velo, 19, 21);
		float[] throttle = Enumerable.Range(0, 10).Select(i => { Host.Frame(); return dt.throttle; }).ToArray();
		Assert.Contains(0f, throttle);
		MidatorSmileStripe s = Find<MidatorSmileStripe>("SpeedIndicator");
		Assert.True(s.fade1);
		Assert.Equal(new Color(1, 0, 0), Find<Image>("SpeedIndicator").color);

		// a car in a scene without "way" runs its frames
		Find("way").name = "road";
		Object.Instantiate(Resources.Load("Lancer"));
		Host.Run(0.1f);
	}

	[Fact]
	public void OffRoadCutsThrottleExceptOnWay9()
	{
		Way w = Race();
		// x = 13 is past max_right = 10. Off the road the car neither moves nor leaves gear 0,
		// except on way9.
		w.car.transform.position = new Vector3(13, 1, 0);
		Tap("UIGameControl", "ThrottleDown");
		Host.Run(1);
		Assert.Equal((0f, 0), (w.car.GetComponent<Drivetrain>().velo, w.car.GetComponent<Drivetrain>().gear));
		w = Race("way9");
		w.car.transform.position = new Vector3(13, 1, 0);
		Tap("UIGameControl", "ThrottleDown");
		Host.Run(1);
		Assert.True(w.car.GetComponent<Drivetrain>().velo > 5);
	}

	[Fact]
	public void PassedSectorsMoveAheadAndTheSpecialSegmentComesOnce()
	{
		Way w = Race();
		// At z = 250 the car has passed the sector at 0, so that sector moves to 600, ahead of the
		// others.
		w.car.transform.position = new Vector3(2, 1, 250);
		Host.Run(0.1f);
		Assert.Equal(new[] { 200f, 400f, 600f }, SectorsZ("road3(Clone)"));
		// Each 200-unit step moves one more sector forward. By z = 1050 the special segment sits
		// at 1400.
		foreach (float z in new[] { 450f, 650f, 850f, 1050f })
		{
			w.car.transform.position = new Vector3(2, 1, z);
			Host.Run(0.1f);
		}
		Assert.Equal(new[] { 1400f }, SectorsZ("road3_so(Clone)"));
		Assert.Equal(2000, w.SO_distance);
		// Once the car is past it, the special segment is gone and normal sectors cover 1600 to
		// 2000. It does not come back.
		w.car.transform.position = new Vector3(2, 1, 1650);
		Host.Run(0.1f);
		Assert.Empty(SectorsZ("road3_so(Clone)"));
		Assert.Equal(new[] { 1600f, 1800f, 2000f }, SectorsZ("road3(Clone)"));
	}

	[Fact]
	public void TrafficSpawnsDrivesItsLaneBrakesAndDespawns()
	{
		Way w = Race(density: 1);
		Tap("UIGameControl", "ThrottleDown");
		Host.Run(3);
		Vehicle[] cars = Host.Active<Vehicle>().ToArray();
		Assert.NotEmpty(cars);
		foreach (Vehicle v in cars)
		{
			// Every traffic car is in a lane at x = ±2, ±6 or ±10. It moves in the sign of its
			// direction, with a yaw of 0 or 180 degrees to match.
			Assert.Contains(System.Math.Abs(v.transform.position.x), new[] { 2f, 6f, 10f });
			Assert.Equal(v.direction, System.Math.Sign(v.rigidbody.velocity.z));
			Assert.Equal(v.direction > 0 ? 0f : 180f, v.transform.eulerAngles.y, 1);
		}

		// something stopped ahead in its lane makes it brake
		Transform t = (Transform)Object.Instantiate(w.vehicle_sample[0], new Vector3(-10, 0.2f, 500), Quaternion.identity);
		Vehicle veh = t.GetComponent<Vehicle>();
		veh.direction = 1;
		veh.Init();
		Host.Run(2);
		float fast = veh.rigidbody.velocity.z;
		// A still block 20 units ahead in the same lane makes the car lose more than 3 m/s within
		// one second.
		new GameObject("Block", typeof(Collider)).transform.position = new Vector3(-10, 1, t.position.z + 20);
		Host.Run(1);
		Assert.True(veh.rigidbody.velocity.z < fast - 3);
		// close to it, it creeps up and does not back away
		Find("Block").transform.position = new Vector3(-10, 1, t.position.z + 12);
		Host.Run(4);
		Assert.InRange(veh.rigidbody.velocity.z, -1f, 1.5f);

		// With the player 101 units past it, the traffic car is destroyed on the next frame.
		w.car.transform.position = new Vector3(2, 1, t.position.z + 101);
		Host.Frame();
		Assert.False(t);
	}

	[Fact]
	public void CopsAddACarBehindThePlayerOnce()
	{
		Way w = Race();
		// Crossing z = 301 spawns exactly one cop. It is 0 to 30 units behind the player, at x =
		// -10, 0 or 10, and driving forward. A second later there is still only one.
		w.car.transform.position = new Vector3(2, 1, 301);
		Host.Run(1);
		Vehicle cop = Host.Active<Vehicle>().Single();
		Assert.Equal("Cop(Clone)", cop.name);
		Assert.Contains(cop.transform.position.x, new[] { -10f, 0f, 10f });
		Assert.InRange(cop.transform.position.z, 271, 301);
		Assert.True(cop.rigidbody.velocity.z > 5);
		Host.Run(1);
		Assert.Single(Host.Active<Vehicle>());
	}

	[Fact]
	public void HudShowsSpeedGearAndDistance()
	{
		Host.Load("way1");
		new GameObject("CarStartPos").transform.position = new Vector3(6, 0, 0);
		Way w = Find<Way>("way");
		w.vehicle_density_30m = 0;
		Host.Frame();
		Drivetrain dt = w.car.GetComponent<Drivetrain>();
		Tap("UIGameControl", "ThrottleDown");
		Host.Run(4);
		// Speed is shown in km/h as velo * 3.6, rounded. The gear is shown as gear - 1 out of 5.
		// Distance counts from z = 100: at z = 1100 the HUD reads "1 / 2 km" and the distance fill
		// is 0.5.
		Assert.Equal(Mathf.Round(dt.velo * 3.6f).ToString(), Find<TextFxNative>("t_speed").Text);
		Assert.Equal((dt.gear - 1) + " / 5", Find<TextFxNative>("t_gear").Text);
		Assert.Equal(Mathf.Round((w.car.transform.position.z - 100) / 1000) + " / 2 km", Find<TextFxNative>("t_distance").Text);
		Assert.Equal(dt.velo * 3.6f / 200, Find<Image>("SpeedIndicator").fillAmount, 3);
		Assert.Equal((w.car.transform.position.z - 100) / 2000, Find<Image>("DistanceIndicator").fillAmount, 3);
	}

	/// <summary>
	/// Jumps past the 2000 mark and waits 1.2 seconds for the fade, then returns the name of the
	/// scene that was loaded.
	/// </summary>
	static string Finish(int level)
	{
		PlayerPrefs.SetInt("CurrentLevel", level);
		Way w = Race("way" + level);
		w.car.transform.position = new Vector3(2, 1, 2001);
		Host.Run(1.2f);
		return Application.loadedLevelName;
	}

	[Fact]
	public void FinishRaisesTheLevelUnlocksBugattiAndEndsTheTourAfterNine()
	{
		// Finishing level 1 raises CurrentLevel to 2. Finishing level 4 unlocks the locked car,
		// and finishing level 9 goes to the tour-end scene and resets the level to 1.
		Assert.Equal("menu", Finish(1));
		Assert.Equal(2, PlayerPrefs.GetInt("CurrentLevel", 0));
		Assert.Equal(0, PlayerPrefs.GetInt("Bugatti", 0));
		Assert.Equal("menu", Finish(4));
		Assert.Equal(1, PlayerPrefs.GetInt("Bugatti", 0));
		Assert.Equal("namibia", Finish(9));
		Assert.Equal(1, PlayerPrefs.GetInt("CurrentLevel", 0));
	}

	[Fact]
	public void WastedCarNeverFinishes()
	{
		Way w = Race();
		// A wasted car crossing the finish stays in the same scene.
		w.SetWasted();
		w.car.transform.position = new Vector3(2, 1, 2001);
		Host.Run(1.2f);
		Assert.Equal("way1", Application.loadedLevelName);
	}
}
