using UnityEngine;

public class SimpleRotator : MonoBehaviour
{
	
	
	/// <summary>
	/// DegreesPerSecond的浮点型确定值
	/// </summary>
	public float DegreesPerSecond = 10f;
	
	/// <summary>
	/// 自己的Transform引用
	/// </summary>
	private Transform tr;
	
	void Start ()
	{
		tr = transform;
	}
	
	void Update ()
	{
		// Spins about the world up axis, scaled by frame time; this overload takes radians.
		tr.RotateAround(Vector3.up, Time.deltaTime * DegreesPerSecond * Mathf.Deg2Rad);
	}
}
