/*
 * Checks per-frame scenery behaviour against elapsed level time: movers, rotators, camera-facing
 * sprites, rain that follows the camera, per-layer cull distances, texture scrolling and colour
 * pulsing. It also checks the objects that follow the car: the far view object, the trace and the
 * wheel dust.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SceneryTests : GameTest
{
	[Fact]
	public void SceneryMovesTurnsAndFollowsTheCamera()
	{
		Way w = Race();
		Host.Run(1);
		float s = Time.timeSinceLevelLoad;
		// The fish moves one unit per second from z = 50. The rotators turn at one radian per
		// second or 10 degrees per second.
		Assert.Equal(50 - s, Find("Fish").transform.position.z, 3);
		Assert.Equal(s * Mathf.Rad2Deg, Find("MidatorRotator").transform.eulerAngles.y, 3);
		Assert.Equal(10 * s, Find("SimpleRotator").transform.eulerAngles.y, 3);
		Assert.Equal(s * Mathf.Rad2Deg, Find("WindmillRotor").transform.eulerAngles.z, 3);
		Transform cam = Camera.main.transform;
		// The sprite faces against the camera's forward direction. The vegetable turns toward the
		// camera in the horizontal plane only.
		Assert.Equal(-1, Vector3.Dot(Find("MidatorSprite").transform.forward, cam.forward), 3);
		Transform veg = Find("MidatorVegetable").transform;
		Vector3 toCam = cam.position - veg.position;
		toCam.y = 0;
		Assert.Equal(1, Vector3.Dot(veg.forward, toCam.normalized), 3);
		Assert.Equal(cam.position + cam.forward * 30f, Find("Rain").transform.position);
		Assert.Equal(new[] { 300f, 8000f }, new[] { Camera.main.layerCullDistances[0], Camera.main.layerCullDistances[25] });
		Material[] izu = Find("Izu").GetComponent<MeshRenderer>().materials;
		Assert.True(izu[1].values.ContainsKey("_MainTex_Offset") && izu[2].values.ContainsKey("_MainTex_Offset"));
		// The pulse uses the previous frame's time, sin(4t) with t = now - deltaTime.
		float t = Time.timeSinceLevelLoad - Time.deltaTime;
		Assert.Equal(Mathf.Abs(Mathf.Sin(t * 4)), Find<UISprite>("NguiColorer").color.r, 3);
	}

	[Fact]
	public void FarViewTraceAndWheelDustFollowTheCar()
	{
		Way w = Race();
		Tap("UIGameControl", "ThrottleDown");
		Host.Run(3);
		float z = w.car.transform.position.z, vz = w.car.rigidbody.velocity.z;
		// The view object stays 1000 units ahead of the car, and the trace grows with PlayerSpeed
		// / 10.
		Assert.Equal(z + 1000, Find("view_obtacle").transform.position.z, 2);
		Assert.Equal(w.PlayerSpeed / 10, Find("Trace").transform.localScale.z, 3);
		ParticleEmitter[] dust = w.car.GetComponent<WheelsDust>().emitters;
		// Dust emission stays between 0.1 and vz / 10 + 0.1, and drops to zero once the car is off
		// the road at x = 13.
		Assert.All(dust, e => Assert.InRange(e.maxEmission, 0.1f, vz / 10 + 0.1f));
		w.car.transform.position = new Vector3(13, 1, z);
		Host.Run(0.1f);
		Assert.All(dust, e => Assert.Equal(0f, e.maxEmission));
	}
}
