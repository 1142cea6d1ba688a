/*
 * Display data read by Menu.LoadCar; CountryFlag indexes its flags array.
 */
using UnityEngine;

public class GarageCarDescription : MonoBehaviour {
	public string CarName;
	public int CountryFlag;
	public string Power;
	public string Weight;
	public string Drive;

}
