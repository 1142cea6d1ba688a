using UnityEngine;

/// <summary>
/// A part (a spoiler) that turns smoothly to its open local rotation and back to the one it started
/// with. A full turn takes 1/speed seconds.
/// </summary>
public class MidatorOpeningParts : MonoBehaviour
{
	public Vector3 OpenAngles;
	public float speed = 2f;

	private Quaternion closed, open;
	private bool opened;
	private float t;

	void Awake()
	{
		closed = transform.localRotation;
		open = closed * Quaternion.Euler(OpenAngles);
	}

	void Update()
	{
		t = Mathf.Clamp01(t + (opened ? 1 : -1) * speed * Time.deltaTime);
		transform.localRotation = Quaternion.Lerp(closed, open, t);
	}

	public void Open()
	{
		opened = true;
	}

	public void Close()
	{
		opened = false;
	}
}
