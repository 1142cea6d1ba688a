/*
 * Exercises how the player car reacts to collisions, damage, camera switches, nitro and the
 * spoiler in a race scene built by Race(). Input comes from simulated UI taps, and time passes
 * through Host.Run and Host.Frame, so each assertion depends on how many simulated seconds have
 * elapsed since the last input. Tests read state back from components such as Drivetrain,
 * GameCamera, MidatorCarDamage and MidatorNitroControl. Oncoming places a traffic car facing the
 * player in the player's lane. Verts reads the first child mesh, so tests can compare dents before
 * and after a hit.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CarTests : GameTest
{
	/// <summary>
	/// Copies the first traffic sample into the player's lane at x = 2 and turns it 180 degrees to
	/// face the player. direction is set to -1 before Init runs, so the vehicle starts out as
	/// oncoming traffic.
	/// </summary>
	static Vehicle Oncoming(Way w, float z)
	{
		Transform t = (Transform)Object.Instantiate(w.vehicle_sample[0], new Vector3(2, 0.2f, z), Quaternion.Euler(0, 180, 0));
		Vehicle v = t.GetComponent<Vehicle>();
		v.direction = -1;
		v.Init();
		return v;
	}

	[Fact]
	public void HardHitOnTheCoreWastesTheRunAndReplayPutsTheCarBack()
	{
		// The oncoming car is 200 units ahead of the player, who starts at z = 0.
		Way w = Race();
		GameCamera gc = Find<GameCamera>("Camera");
		Drivetrain dt = w.car.GetComponent<Drivetrain>();
		Vehicle v = Oncoming(w, 200);
		Tap("UIGameControl", "ThrottleDown");
		// Eight seconds of full throttle is long enough to meet the oncoming car head-on.
		Host.Run(8);
		// The wasted state must be set both on the Way and on the car's controller.
		Assert.True(w.wasted && w.car.GetComponent<AxisCarController>().wasted);
		Assert.True(Find("WastedPanel") && !Find("CarGamePanel") && Find("t_wasted") && !Find("t_speed"));
		Assert.Equal(GameCamera.CameraMode.FlyAhead, gc.mode);
		// Once wasted, the drivetrain is switched to a manual gearbox that can stall, with the
		// engine at 0 rpm.
		Assert.True(!dt.automatic && dt.canStall && dt.rpm == 0);
		// The struck car's velocity right after the hit must still be exactly the same four
		// seconds later.
		Vector3 hit = v.rigidbody.velocity;
		Host.Run(4);
		Assert.Equal(hit, v.rigidbody.velocity);
		// The player's speed has died away to zero, checked to one decimal place.
		Assert.Equal(0, dt.velo, 1);

		// Replay brings the race back: the driving HUD returns, and the car is put back in the
		// first lane at x = 2.
		Tap("UIGameControl", "ReplayClick");
		Assert.True(!w.wasted && Find("CarGamePanel") && !Find("WastedPanel") && Find("t_speed"));
		Assert.Equal(2f, w.car.transform.position.x);
		// The camera first flies back out, then settles in Outside mode within two seconds.
		Assert.Equal(GameCamera.CameraMode.FlyOutside, gc.mode);
		Host.Run(2);
		Assert.Equal(GameCamera.CameraMode.Outside, gc.mode);
		// Speed above 5 after two seconds shows that the drivetrain drives again after the replay.
		Assert.True(dt.velo > 5);
	}

	[Fact]
	public void SoftOrLayer8HitsDoNotWaste()
	{
		// Neither a plain collider block in the lane nor an oncoming car on layer 8 may waste the
		// run.
		Way w = Race();
		// The block sits 12 units ahead in the player's lane, so the car hits it during the first
		// 1.5 seconds of throttle.
		GameObject block = new GameObject("Block", typeof(Collider));
		block.transform.position = new Vector3(2, 1, 12);
		Tap("UIGameControl", "ThrottleDown");
		Host.Run(1.5f);
		Assert.False(w.wasted);
		// The oncoming car is placed 60 units ahead of wherever the car has reached after 1.5
		// seconds.
		Vehicle v = Oncoming(w, w.car.transform.position.z + 60);
		v.gameObject.layer = 8;
		Host.Run(4);
		// After four seconds it is behind the player, so the two have met or passed, yet the run
		// is still not wasted.
		Assert.True(v.transform.position.z < w.car.transform.position.z);
		Assert.False(w.wasted);
	}

	/// <summary>
	/// Vertices of the car's first child mesh, taken at the moment of the call and used as a
	/// snapshot.
	/// </summary>
	static Vector3[] Verts(Way w) => w.car.GetComponentsInChildren<MeshFilter>()[0].mesh.vertices;

	[Fact]
	public void EachContactDentsAtItsOwnPoint()
	{
		Way w = Race();
		MidatorCarDamage cd = w.car.GetComponent<MidatorCarDamage>();
		Collider core = Find<Collider>("Core");
		Collider other = Oncoming(w, 300).GetComponent<Collider>();
		Vector3 c = w.car.transform.position;
		Vector3[] before = Verts(w);
		cd.OnCollisionEnter(new Collision
		{
			relativeVelocity = new Vector3(0, 0, -25),
			collider = other,
			contacts = new[]
			{
				new ContactPoint { point = c + new Vector3(-1, 0, 0), normal = new Vector3(1, 0, 0), thisCollider = core, otherCollider = other },
				new ContactPoint { point = c + new Vector3(0, 0, 2), normal = new Vector3(0, 0, -1), thisCollider = core, otherCollider = other }
			}
		});
		Vector3[] after = Verts(w);
		Assert.True(after[9].x > before[9].x, "left side dented");
		Assert.True(after[8].z < before[8].z, "front dented");

		// a mesh turned on the car is dented inward in its own space
		MeshFilter mf = w.car.GetComponentsInChildren<MeshFilter>()[0];
		// With the mesh turned 180 degrees, a force at z - 3 (behind the car in world space)
		// reaches the mesh's front in its local space. Vertex 8 is then pushed further inward
		// along local z.
		mf.transform.localRotation = Quaternion.Euler(0, 180, 0);
		cd.OnMeshForce(c + new Vector3(0, 0, -3), 0.5f, 1, Vector3.zero);
		Assert.True(mf.mesh.vertices[8].z < after[8].z);
	}
}

public class DamageCameraNitroTests : GameTest
{
	[Fact]
	public void FireGrowsWithForceUntilTheCarIsWastedThenRestoreAndExplosion()
	{
		// Fire effects are added step by step as hit forces grow. RestoreMesh then undoes the
		// dents, and an explosion pushes vertices outward.
		Way w = Race();
		MidatorCarDamage cd = w.car.GetComponent<MidatorCarDamage>();
		MeshFilter mf = w.car.GetComponentsInChildren<MeshFilter>()[0];
		Vector3[] saved = mf.mesh.vertices;
		Vector3 front = w.car.transform.position + new Vector3(0, 0, 3);
		// Skip(1) drops the Engine transform itself, because GetComponentsInChildren also returns
		// the root. What is left are the names of the spawned fire effects.
		string[] Fires() => Find("Engine").GetComponentsInChildren<Transform>().Skip(1).Select(t => t.name).ToArray();
		// Forces of 0, 0.2, 0.5, 0.9 and again 0.5 end with exactly three fires. The repeated 0.5
		// after 0.9 neither adds a fourth fire nor removes one.
		cd.OnMeshForce(front, 0, 1, Vector3.zero);
		cd.OnMeshForce(front, 0.2f, 1, Vector3.zero);
		cd.OnMeshForce(front, 0.5f, 1, Vector3.zero);
		cd.OnMeshForce(front, 0.9f, 1, Vector3.zero);
		cd.OnMeshForce(front, 0.5f, 1, Vector3.zero);
		Assert.Equal(new[] { "Fire1(Clone)", "Fire2(Clone)", "Fire3(Clone)" }, Fires());
		// The front vertex is pushed in by more than 0.3, and its colour loses all red. Vertex 0,
		// away from the hit, is left as it was.
		Assert.True(mf.mesh.vertices[8].z < saved[8].z - 0.3f);
		Assert.Equal(0, mf.mesh.colors32[8].r);
		Assert.Equal(saved[0], mf.mesh.vertices[0]);
		// The bumper is pushed back below local z = 2.
		Assert.True(Find("Bumper").transform.localPosition.z < 2);

		// RestoreMesh(1) returns every vertex and the vertex colour to the saved state.
		cd.RestoreMesh(1);
		Assert.Equal(saved, mf.mesh.vertices);
		Assert.Equal(255, mf.mesh.colors32[8].r);

		// The explosion moves vertex 8 by equal positive amounts in x and y.
		cd.OnMeshForceExplosion(front, 0.5f);
		Vector3 moved = mf.mesh.vertices[8] - saved[8];
		Assert.Equal(moved.x, moved.y, 3);
		Assert.True(moved.x > 0);
	}

	[Fact]
	public void CarsFarFromThePlayerAreNotDented()
	{
		// Damage is only applied to cars close to the player: the same hit does nothing at z = 100
		// but dents the car once it is 10 units ahead of the player.
		Way w = Race();
		Transform t = (Transform)Object.Instantiate(w.vehicle_sample[0], new Vector3(2, 0.2f, 100), Quaternion.identity);
		MidatorCarDamage cd = t.GetComponent<MidatorCarDamage>();
		t.GetComponent<Vehicle>().Init();
		// A second, four-vertex child mesh is attached, so the damage code also meets a tiny mesh.
		// Host.Frame lets the new child take part before any hit.
		GameObject small = new GameObject("Small", typeof(MeshFilter));
		small.transform.parent = t;
		small.GetComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new Vector3[4] };
		Host.Frame();
		MeshFilter mf = t.GetComponentsInChildren<MeshFilter>()[0];
		Vector3[] before = mf.mesh.vertices;
		cd.OnMeshForce(t.position + new Vector3(0, 0, 2), 1, 1, Vector3.zero);
		Assert.Equal(before, mf.mesh.vertices);
		t.position = w.car.transform.position + new Vector3(0, 0, 10);
		cd.OnMeshForce(t.position + new Vector3(0, 0, 2), 1, 1, Vector3.zero);
		Assert.NotEqual(before, mf.mesh.vertices);
	}

	[Fact]
	public void ViewButtonFliesInsideAndOutAndFlyAheadOrbits()
	{
		Way w = Race();
		GameCamera gc = Find<GameCamera>("Camera");
		AxisCarController ax = w.car.GetComponent<AxisCarController>();
		SoundController sc = w.car.GetComponent<SoundController>();
		Transform cam = gc.transform;
		Host.Frame();
		// Before any input, the camera sits at the Fixed_Camera_2 anchor.
		Assert.Equal(Find("Fixed_Camera_2").transform.position, cam.position);
		Tap("UIGameControl", "ViewClick");
		Assert.Equal(GameCamera.CameraMode.FlyInside, gc.mode);
		// Halfway through the fly-in, the camera is between the two end points in z. The mode
		// changes to InsideCar only after more than one second.
		Host.Run(0.5f);
		Assert.InRange(cam.position.z, -7.9f, -0.3f);
		Host.Run(0.6f);
		Assert.Equal(GameCamera.CameraMode.InsideCar, gc.mode);
		// Inside the car, the interior meshes show and the exterior ones are hidden. The muffler
		// switches to its in-car volume.
		Assert.True(ax.Inside_meshes[0].enabled && !ax.Outside_meshes[0].enabled);
		Assert.Equal(sc.muffler_vol_in_car, sc.mufflerVolume);
		Assert.Equal(Find("CarCam").transform.position, cam.position);
		Tap("UIGameControl", "ViewClick");
		// The muffler volume switches back on the tap itself, before the fly-out finishes.
		Assert.Equal(sc.muffler_vol_out_car, sc.mufflerVolume);
		Host.Run(1.1f);
		Assert.Equal(GameCamera.CameraMode.Outside, gc.mode);
		Assert.True(!ax.Inside_meshes[0].enabled && ax.Outside_meshes[0].enabled);

		// Both orbit targets are set to the car, so FlyAhead circles the car itself.
		gc.col1 = gc.col2 = w.car.transform;
		gc.FlyAhead();
		Host.Run(2);
		Vector3 p2 = Find("Fixed_Camera_2").transform.localPosition;
		// After two seconds of orbiting, the anchor is 8 units from the car horizontally, on its
		// left side (x between -2.5 and -1.5), and the camera looks straight at the car.
		Assert.Equal(8f, new Vector3(p2.x, 0, p2.z).magnitude, 2);
		Assert.InRange(p2.x, -2.5f, -1.5f);
		Assert.Equal(1, Vector3.Dot(cam.forward, (w.car.transform.position - cam.position).normalized), 2);
		// RestoreCam2 puts the anchor back at its default offset of (0, 3, -8).
		gc.RestoreCam2();
		Assert.Equal(new Vector3(0, 3, -8), Find("Fixed_Camera_2").transform.localPosition);
	}

	[Fact]
	public void InCarEffectTiltsPushesAndZooms()
	{
		Way w = Race();
		Camera cam = Find<Camera>("Camera");
		Transform carCam = Find("CarCam").transform;
		Drivetrain dt = w.car.GetComponent<Drivetrain>();
		dt.automatic = false;
		Tap("UIGameControl", "GearUp");
		Tap("UIGameControl", "ThrottleDown");
		Host.Run(2);
		Assert.True(cam.fieldOfView > 65);
		Assert.True(carCam.localPosition.z < -0.2f);
		// Camera roll follows car roll at 0.4 times the angle: a 20-degree roll gives 8 degrees,
		// and -20 gives -8, which reads back as 352.
		w.car.transform.rotation = Quaternion.Euler(0, 0, 20);
		Host.Frame();
		Assert.Equal(8f, carCam.localEulerAngles.z, 2);
		w.car.transform.rotation = Quaternion.Euler(0, 0, -20);
		Host.Frame();
		Assert.Equal(352f, carCam.localEulerAngles.z, 2);
	}

	[Fact]
	public void NitroPickupBoostsAndRunsOut()
	{
		// Driving on full throttle until the Nitro pickup is gone collects it and fills nitro to
		// 10.
		Way w = Race();
		MidatorNitroControl nc = w.car.GetComponent<MidatorNitroControl>();
		Drivetrain dt = w.car.GetComponent<Drivetrain>();
		MidatorSmileStripe speed = Find<MidatorSmileStripe>("SpeedIndicator");
		Tap("UIGameControl", "ThrottleDown");
		while (Find("Nitro")) Host.Frame();
		Assert.InRange(nc.nitro, 9.9f, 10);
		Assert.True(Find("NitroFlame") && Find("NitroSound").audio.isPlaying && Find("GetNitroSound").audio.isPlaying);
		Host.Run(4);
		// Power scales as 1 + nitro / 7. For example, with 7 units left the multiplier is 2.
		Assert.Equal(1 + nc.nitro / 7, dt.powerMultiplier, 2);
		// During nitro the speed stripe's scale rises from 200 to 260, and its colour turns blue.
		Assert.Equal(260f, speed.Max, 0);
		Assert.Equal(new Color(0.05f, 0.5f, 1f), speed.defaultColor);
		Assert.True(nc.Nitro_Exaust.values.ContainsKey("_TintColor"));
		// The stripe is either flashing, or the engine is below 80 percent of its maximum rpm.
		Assert.True(speed.fade1 || dt.rpm <= dt.maxRPM * 0.8f);
		// After 4 + 6.1 seconds the 10 units are used up, so nitro drains at about one unit per
		// second. The flame goes out, and the stripe turns white again.
		Host.Run(6.1f);
		Assert.Equal(0f, nc.nitro);
		Assert.False(Find("NitroFlame"));
		Assert.True(Find("OffNitroSound").audio.isPlaying);
		Assert.Equal(new Color(1, 1, 1), speed.defaultColor);
	}

	[Fact]
	public void SpoilerOpensAboveSpeedAndClosesBelow()
	{
		// The chosen car has a spoiler. It opens above 25 m/s, stays open at 20 m/s, and closes
		// again below 15 m/s.
		PlayerPrefs.SetString("PlayerCar", "Bugatti");
		Way w = Race();
		Transform spoiler = Find("Spoiler").transform;
		Drivetrain dt = w.car.GetComponent<Drivetrain>();
		Tap("UIGameControl", "ThrottleDown");
		while (dt.velo <= 25) Host.Frame();
		Host.Run(0.6f);
		// 330 degrees is the spoiler's open angle, reached within 0.6 seconds.
		Assert.Equal(330f, spoiler.localEulerAngles.x, 2);
		Tap("UIGameControl", "ThrottleUp");
		Tap("UIGameControl", "BrakeDown");
		while (dt.velo >= 20) Host.Frame();
		Assert.Equal(330f, spoiler.localEulerAngles.x, 2);
		while (dt.velo >= 15) Host.Frame();
		Host.Run(0.6f);
		Assert.Equal(0f, spoiler.localEulerAngles.x, 2);
	}
}
