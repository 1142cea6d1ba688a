using System.Linq;
using UnityEngine;
using Xunit;

public class CarTests : GameTest
{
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
		Way w = Race();
		GameCamera gc = Find<GameCamera>("Camera");
		Drivetrain dt = w.car.GetComponent<Drivetrain>();
		Vehicle v = Oncoming(w, 200);
		Tap("UIGameControl", "ThrottleDown");
		Host.Run(8);
		Assert.True(w.wasted && w.car.GetComponent<AxisCarController>().wasted);
		Assert.True(Find("WastedPanel") && !Find("CarGamePanel") && Find("t_wasted") && !Find("t_speed"));
		Assert.Equal(GameCamera.CameraMode.FlyAhead, gc.mode);
		Assert.True(!dt.automatic && dt.canStall && dt.rpm == 0);
		Vector3 hit = v.rigidbody.velocity;
		Host.Run(4);
		Assert.Equal(hit, v.rigidbody.velocity);
		Assert.Equal(0, dt.velo, 1);

		Tap("UIGameControl", "ReplayClick");
		Assert.True(!w.wasted && Find("CarGamePanel") && !Find("WastedPanel") && Find("t_speed"));
		Assert.Equal(2f, w.car.transform.position.x);
		Assert.Equal(GameCamera.CameraMode.FlyOutside, gc.mode);
		Host.Run(2);
		Assert.Equal(GameCamera.CameraMode.Outside, gc.mode);
		Assert.True(dt.velo > 5);
	}

	[Fact]
	public void SoftOrLayer8HitsDoNotWaste()
	{
		Way w = Race();
		GameObject block = new GameObject("Block", typeof(Collider));
		block.transform.position = new Vector3(2, 1, 12);
		Tap("UIGameControl", "ThrottleDown");
		Host.Run(1.5f);
		Assert.False(w.wasted);
		Vehicle v = Oncoming(w, w.car.transform.position.z + 60);
		v.gameObject.layer = 8;
		Host.Run(4);
		Assert.True(v.transform.position.z < w.car.transform.position.z);
		Assert.False(w.wasted);
	}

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
	}
}
