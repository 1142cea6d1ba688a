/*
 * Keeps active only the map point whose WayNumber equals the saved CurrentLevel, which defaults to
 * 1.
 */
using UnityEngine;

public class MapPoint : MonoBehaviour {
	public int WayNumber;

	void Start () {
		int CurLevel = PlayerPrefs.GetInt("CurrentLevel", 1);
		gameObject.SetActive(CurLevel == WayNumber);
	}
	
}
