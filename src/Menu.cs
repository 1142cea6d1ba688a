/*
 * Runs the main menu: it animates the background colour, shows a car garage and a map window, and
 * starts the chosen level. Button handlers set newMode and call SetGUIForMode, which shows or
 * hides the UI for that mode. LoadCar spawns the garage model and fills the texts from its
 * GarageCarDescription. PlayerPrefs carries the chosen car, the current level, the unlock flag and
 * the last ad time.
 */
using UnityEngine;
using UnityEngine.UI;




public class Menu : MonoBehaviour {
	private enum MenuMode {mmMenu, mmCars, mmSettings, mmMap};
	MenuMode mode, newMode;

	public Transform blackImage, blackImage2, AfricaImage, AfricaCaption;

	public Transform btnStartLeft, btnStartRight, btnExit, btnCars, btnSelectCar, btnCarMinus, btnCarPlus;
	public Text car_desc;
	public Text car_power, car_weight, car_drive;

	public Transform[] flags;
	public string[] CarNames; 
	private int CarNumber;
	public GameObject car;
	public Transform CarPos;
	public GameObject MapWindow;

	public Color[] sunrise;
	public Image AfricaBackground;

	public Transform btnCarIsLocked;



	void Start () {
		
	}
		
	void Update () {	
		//animate background image
		if (Time.timeSinceLevelLoad < 15f)
		{
			// Steps through sunrise every 3 s for 15 s, so it needs at least six colours; at 4.5 s
			// the index is 1 and the blend is 0.5.
			int index = Mathf.FloorToInt(Time.timeSinceLevelLoad / 3f);
			int next = index + 1;
			Color color = Color.Lerp(sunrise[index], sunrise[next], Time.timeSinceLevelLoad/3f - index);
			AfricaBackground.color = color;
		}
	}

	// buttons event handlers
	public void LoadCar()
	{
		// Destroyed immediately so GameObject.Find below cannot return parts of the previous car,
		// which Destroy would keep until the frame ends.
		GameObject.DestroyImmediate(car);
		car = (GameObject)GameObject.Instantiate(Resources.Load("Garage/" + CarNames[CarNumber]), CarPos.position, CarPos.rotation);
		car.transform.parent = CarPos;
		car.transform.localPosition = Vector3.zero;

		GarageCarDescription gcd = (GarageCarDescription)(car.GetComponent(typeof(GarageCarDescription)));
		car_desc.text = gcd.CarName;
		car_drive.text = gcd.Drive;
		car_weight.text = gcd.Weight;
		car_power.text = gcd.Power;

		//flags
		for (int i = 0; i < flags.Length; i++) {
			flags[i].gameObject.SetActive(i == gcd.CountryFlag);
		}

		//bugatti special case
		if (CarNames[CarNumber] == "Bugatti") {
			MidatorOpeningParts spoiler = (MidatorOpeningParts)(GameObject.Find("Spoiler").GetComponent(typeof(MidatorOpeningParts)));
			spoiler.Open();
			MidatorOpeningParts spoiler2 = (MidatorOpeningParts)(GameObject.Find("Spoiler2").GetComponent(typeof(MidatorOpeningParts)));
			spoiler2.Open();
			// The special-cased car stays locked, with its select buttons hidden, until its
			// PlayerPrefs key is 1.
			btnCarIsLocked.gameObject.SetActive(!(PlayerPrefs.GetInt("Bugatti", 0) == 1));
			btnCars.gameObject.SetActive((PlayerPrefs.GetInt("Bugatti", 0) == 1));
			btnSelectCar.gameObject.SetActive((PlayerPrefs.GetInt("Bugatti", 0) == 1));
		} else {
			btnCarIsLocked.gameObject.SetActive(false);
			btnCars.gameObject.SetActive(true);
			btnSelectCar.gameObject.SetActive(true);
		}
	}

	public void CarMinus()
	{
		CarNumber--;
		// Wraps around: with three cars, going below 0 selects 2.
		if (CarNumber < 0)
			CarNumber = CarNames.Length - 1;

		LoadCar();
	}

	public void CarPlus()
	{
		CarNumber++;
		if (CarNumber > CarNames.Length - 1)
			CarNumber = 0;
		
		LoadCar();
	}

	public void SettingsButton()
	{
		
	}


	public void ShowCars()
	{
		CarNumber = PlayerPrefs.GetInt("CarNumber", 0);
		LoadCar();
		newMode = MenuMode.mmCars;
		SetGUIForMode();
	}

	public void SelectCar()
	{
		PlayerPrefs.SetString("PlayerCar", CarNames[CarNumber]);
		PlayerPrefs.SetInt("CarNumber", CarNumber);
		newMode = MenuMode.mmMenu;
		SetGUIForMode();
	}


	public void ExitButton()
	{
		// From the main menu this quits; any other mode goes back to the menu.
		switch (newMode) {
		case MenuMode.mmCars:
			newMode = MenuMode.mmMenu;
			SetGUIForMode();
			break;
		case MenuMode.mmMenu:
			Application.Quit();
			break;
		case MenuMode.mmSettings:
			newMode = MenuMode.mmMenu;
			SetGUIForMode();
			break;
		case MenuMode.mmMap:
			newMode = MenuMode.mmMenu;
			SetGUIForMode();
			break;
		}
	}
	
	public void StartButton()
	{
		// The first press opens the map; a press while the map is open starts the level.
		if (MapWindow.activeSelf) {
			//start

			//ad
			float lastAdTime = PlayerPrefs.GetFloat("lastAdTime", Time.time - 300f);

			// Shows an interstitial at most every 120 s; a missing key defaults to 300 s ago, so
			// the first check passes.
			if (Time.time - lastAdTime > 120f)
			{

				MidatorAppoDeal ads = (MidatorAppoDeal)(GameObject.Find("MidatorAppodeal").GetComponent(typeof(MidatorAppoDeal)));
				ads.ShowInterstitialAd();
				PlayerPrefs.SetFloat("lastAdTime", Time.time);
			}

			Fader fd = (Fader)(GameObject.Find("Fader").GetComponent(typeof(Fader)));

			int lastlev = PlayerPrefs.GetInt("CurrentLevel", 1);
			// Level 2, for example, loads scene way2 after the fade.
			fd.FadeOut("way" + lastlev.ToString());
		} else {
			newMode = MenuMode.mmMap;
			SetGUIForMode();
		}
	}


	//functions

	public void SetGUIForMode()
	{
		switch (newMode) {
		case MenuMode.mmCars:
			Hide(blackImage);
			Hide(AfricaImage);
			Hide(blackImage2);
			Hide(AfricaCaption);
			
			Hide(btnCars);
			Hide(btnStartLeft);
			Hide(btnStartRight);
			Show(btnSelectCar);
			
			Show(btnCarMinus);
			Show(btnCarPlus);
			break;


		case MenuMode.mmMenu:
			Hide(btnSelectCar);
			Show(blackImage);
			Show(AfricaImage);
			Show(blackImage2);
			Show(AfricaCaption);
			
			Show(btnCars);
			Show(btnStartLeft);
			Show(btnStartRight);
			
			Hide(btnCarMinus);
			Hide(btnCarPlus);

			Hide(btnCarIsLocked);

			// Closing the map makes the next StartButton press open it again.
			MapWindow.SetActive(false);
			break;

		case MenuMode.mmSettings:
			break;

		// The start buttons stay visible here, so the next StartButton press begins the level.
		case MenuMode.mmMap:
			MapWindow.SetActive(true);
			Hide(blackImage2);
			Hide(AfricaCaption);

			Hide(btnCars);
			break;
		}
	}

	void Show(Transform tr)
	{
		tr.gameObject.SetActive(true);
	}

	void Hide(Transform tr)
	{
		tr.gameObject.SetActive(false);
	}


	public void ClickVK()
	{
		Application.OpenURL("https://vk.com/examplegame");
	}

	public void ClickYoutube()
	{
		Application.OpenURL("http://www.youtube.com/subscription_center?add_user=ExampleStudio");
	}

}
