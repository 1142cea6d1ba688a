/*
 * Adds motion effects to the in-car camera: it rolls with the car, shifts with acceleration and
 * widens its field of view.
 */
using UnityEngine;

public class InCarEffect : MonoBehaviour {

	public Transform CarCam;

	private Camera cam;
	private Quaternion nr;
	private float nz;
	private Drivetrain dt;
	private Vector3 CarCamStartPos, CarCamNewPos;
	private Transform tr;
	private float ae, da;

	void Start () {
		dt = (Drivetrain)(gameObject.GetComponent(typeof(Drivetrain)));
		CarCamStartPos = CarCam.localPosition;
		tr = transform;
		cam = (Camera)(GameObject.Find("Camera").GetComponent(typeof(Camera)));
	}

	void Update () {
		nr = CarCam.localRotation;
		nz = transform.localEulerAngles.z;
		// Roll is clamped to ±8 degrees in 0–360 form: 15 becomes 8 and 340 becomes 352.
		if (nz > 8 && nz < 200)
			nz = 8;
		if (nz < 352 && nz > 200)
			nz = 352;
		nr.eulerAngles = new Vector3(nr.eulerAngles.x, nr.eulerAngles.y, nz);
		CarCam.localRotation = nr;

		CarCamNewPos = CarCam.localPosition - 0.2f * tr.forward * dt.velo_accel * Time.fixedDeltaTime;
		CarCamNewPos = Vector3.Lerp(CarCamNewPos, CarCamStartPos, Time.fixedDeltaTime);
		da = 3f * dt.velo_accel * Time.fixedDeltaTime * (dt.rpm / dt.maxRPM) * dt.velo / 10f;
		//cam
		CarCam.localPosition = CarCamNewPos;
		// The field-of-view boost grows only when no shift happened in the last second, and it
		// decays each frame; ae of 2 gives 75 degrees.
		if (Time.time - dt.lastShiftTime > 1f) {
			ae += da;
		}
		ae = Mathf.Lerp(ae, 0, Time.fixedDeltaTime);
		cam.fieldOfView = 65 + ae * 5;
	}
}
