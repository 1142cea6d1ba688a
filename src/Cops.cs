using UnityEngine;

/// <summary>
/// Adds cop cars behind the player's car, driving its way.
/// </summary>
public class Cops : MonoBehaviour
{
	public Transform cop_sample;
	public float distance_behind = 30f;

	private GameObject player;

	public void SetPlayer(GameObject car)
	{
		player = car;
	}

	/// <summary>
	/// The car takes one of rowNum lanes spread evenly from max_left to max_right.
	/// </summary>
	public void AddCar(int rowNum, float max_left, float max_right)
	{
		int lane = Random.Range(0, rowNum);
		float x = rowNum > 1 ? max_left + (max_right - max_left) * lane / (rowNum - 1) : max_left;
		Transform cs = (Transform)Instantiate(cop_sample, new Vector3(x, 0.2f, player.transform.position.z - distance_behind), Quaternion.identity);

		Vehicle veh = (Vehicle)cs.gameObject.GetComponent(typeof(Vehicle));
		veh.direction = 1;
		veh.Init();
	}
}
