using UnityEngine;

/// <summary>
/// Puts a particle system on each wheel of the player's car.
/// </summary>
public class AddWheelPSToPlayer : MonoBehaviour
{
	public GameObject WheelPS;

	public void AddWheelPsToPlayer()
	{
		foreach (Transform wheel in GameObject.Find("Player").GetComponentsInChildren<Transform>())
		{
			if (wheel.name.Contains("Wheel"))
				((GameObject)Instantiate(WheelPS, wheel.position, Quaternion.identity)).transform.parent = wheel;
		}
	}
}
