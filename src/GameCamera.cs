/*
 * Places the camera each frame according to its mode: fixed inside the car, following an outside
 * point, one-second flights between the two, or an orbit before the race. InitCamera finds the
 * player components and camera anchors and must run before Start, because Start reads CamP2 to
 * store its local position for RestoreCam2. SwitchView, FlyAhead and the timed flights change the
 * mode and record the switch time. They also set mesh visibility through SetMeshes and the
 * SoundController muffler volume.
 */
using UnityEngine;

public class GameCamera : MonoBehaviour {

	public CameraMode mode;

	private Transform CamP1;
	private Transform CamP2;
	private Transform CarCam;

	private Transform tr;
	private AxisCarController ax;
	/// <summary>
	/// Time since level load when the current flight began; flight progress from 0 to 1 is measured
	/// from it.
	/// </summary>
	private float SwitchViewTime;
	private SoundController sc;

	public Transform col1, col2;

	private Vector3 StartCam2Pos;

	public enum CameraMode {StartRace, InsideCar, FlyInside, FlyOutside, FlyAhead, Outside};

	void Start () {
		tr = transform;
		StartCam2Pos = CamP2.localPosition;
	}

	public void InitCamera()
	{
		ax = (AxisCarController)(GameObject.Find("Player").GetComponent(typeof(AxisCarController)));
		sc = (SoundController)(GameObject.Find("Player").GetComponent(typeof(SoundController)));
		CamP1 = GameObject.Find("Fixed_Camera_1").transform;
		CamP2 = GameObject.Find("Fixed_Camera_2").transform;
		CarCam = GameObject.Find("CarCam").transform;
		ax.SetMeshes(true, false);
		ax.SetMeshes(false, true);
	}

	void Update () {
		CameraControl();
	}

	void CameraControl() 
	{
		switch (mode) 
		{
		case CameraMode.InsideCar:
			tr.position = CarCam.position;
			tr.rotation = CarCam.rotation;
			break;
		//outside car
		case CameraMode.Outside:
			tr.position = CamP2.position;
			// Camera height stays at least 0.1, and rotation closes half the remaining gap to
			// CamP2 each frame.
			tr.position = new Vector3(CamP2.position.x, Mathf.Max(CamP2.position.y, 0.1f), CamP2.position.z);
			tr.rotation = Quaternion.Lerp(tr.rotation, CamP2.rotation, 0.5f);
			break;
		//switching to inside mode
		case CameraMode.FlyInside:
			// After one second the flight ends with the inside SetMeshes pair and the in-car
			// muffler volume. Lerp clamps its factor, so this frame still lands exactly on CamP1.
			if (Time.timeSinceLevelLoad - SwitchViewTime > 1f) {
				ax.SetMeshes(true, true);
				ax.SetMeshes(false, false);
				mode = CameraMode.InsideCar;
				sc.mufflerVolume = sc.muffler_vol_in_car;
			}
			tr.position = Vector3.Lerp(CamP2.position, CamP1.position, (Time.timeSinceLevelLoad - SwitchViewTime) / 1f);
			tr.rotation = Quaternion.Lerp(CamP2.rotation, CamP1.rotation, (Time.timeSinceLevelLoad - SwitchViewTime) / 1f);
			break;
		//switching to outside mode
		case CameraMode.FlyOutside:
			if (Time.timeSinceLevelLoad - SwitchViewTime > 1f) {
				ax.SetMeshes(true, false);
				ax.SetMeshes(false, true);
				mode = CameraMode.Outside;
			}
			tr.position = Vector3.Lerp(CamP1.position, new Vector3(CamP2.position.x, Mathf.Max(CamP2.position.y, 0.1f), CamP2.position.z), (Time.timeSinceLevelLoad - SwitchViewTime) / 1f);
			tr.rotation = Quaternion.Lerp(CamP1.rotation, CamP2.rotation, (Time.timeSinceLevelLoad - SwitchViewTime) / 1f);
			break;
		//before start
		case CameraMode.FlyAhead:
			// When col2 is set, CamP2 orbits col1's position at 7 degrees per second and the
			// camera faces that point.
			if (col2) {
				Vector3 point = col1.position;
				CamP2.RotateAround(point, Vector3.up, Time.deltaTime * 7f);
				tr.LookAt(point, Vector3.up);
			}
			// During the first second the camera eases toward CamP2 with a growing factor, then it
			// snaps. For example, 0.5 s in, it covers half the remaining gap that frame.
			if (Time.timeSinceLevelLoad - SwitchViewTime < 1f) {
				tr.position = Vector3.Lerp(tr.position, new Vector3(CamP2.position.x, Mathf.Max(CamP2.position.y, 0.1f), CamP2.position.z), Time.timeSinceLevelLoad - SwitchViewTime);
			} else {
				tr.position = new Vector3(CamP2.position.x, Mathf.Max(CamP2.position.y, 0.1f), CamP2.position.z);
			}
			break;
		}
	}

	public void SwitchView() 
	{
		// The time resets in every mode, so a call mid-flight restarts the flight; only InsideCar
		// and Outside change mode.
		SwitchViewTime = Time.timeSinceLevelLoad;
		switch (mode) 
		{
		case CameraMode.InsideCar:
			mode = CameraMode.FlyOutside;
			ax.SetMeshes(true, false);
			ax.SetMeshes(false, true);
			sc.mufflerVolume = sc.muffler_vol_out_car;
			break;
		case CameraMode.Outside:
			ax.SetMeshes(true, false);
			ax.SetMeshes(false, true);
			mode = CameraMode.FlyInside;
			sc.mufflerVolume = sc.muffler_vol_out_car;
			break;

		}
	}

	public void CheckMufflerVolume ()
	{
		if (mode == CameraMode.InsideCar)
		{
			sc.mufflerVolume = sc.muffler_vol_in_car;
		}
		else
		{
			sc.mufflerVolume = sc.muffler_vol_out_car;
		}
	}

	public void FlyAhead()
	{
		SwitchViewTime = Time.timeSinceLevelLoad;
		mode = CameraMode.FlyAhead;
		ax.SetMeshes(true, false);
		ax.SetMeshes(false, true);
	}

	public void RestoreCam2()
	{
		CamP2.localPosition = StartCam2Pos;
		CamP2.LookAt(CamP1.position);
	}
}
