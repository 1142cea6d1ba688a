using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Puts a dust emitter on each wheel of the player's car and hands them to a WheelsDust on the car.
/// </summary>
public class AddWheelDustToPlayer : MonoBehaviour
{
	public GameObject DustEmitter;

	public void AddWheelDustEmittersToPlayer()
	{
		GameObject car = GameObject.Find("Player");
		List<ParticleEmitter> emitters = new List<ParticleEmitter>();
		foreach (Transform wheel in car.GetComponentsInChildren<Transform>())
		{
			if (wheel.name.Contains("Wheel"))
			{
				GameObject d = (GameObject)Instantiate(DustEmitter, wheel.position, Quaternion.identity);
				d.transform.parent = wheel;
				emitters.Add((ParticleEmitter)d.GetComponent(typeof(ParticleEmitter)));
			}
		}
		WheelsDust wd = car.AddComponent<WheelsDust>();
		wd.emitters = emitters.ToArray();
	}
}
