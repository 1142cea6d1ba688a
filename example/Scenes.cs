/*
 * Builds every level of the game and its shared assets out of bare GameObjects, each holding only
 * the components, child names, positions and field values that the game's scripts need. Register
 * hands Host one builder per level name, plus Prefabs. Prefabs creates the car, garage, UI, fader,
 * effect and cubemap resources, and it also fills the static road, road_so, traffic, cop, dust and
 * wheelPS fields. WayLevel reads those statics, so Prefabs must have run before any way level is
 * built, or the Way, Cops and wheel objects get null references. Obj creates, parents and places
 * most objects, and Label, Fader and the car builders are built on it.
 */
using System;
using TextFx;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part of the levels: builds each level and prefab with only the objects that the
/// scripts look up by name or are given in the inspector. Art is left out; fire effects and
/// cubemaps are blank placeholders.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Order matters: index 2 is the one car that Prefabs gives CountryFlag 1, and MenuLevel hands
	/// this same array, not a copy, to the menu. Each name is used twice as a resource path, as in
	/// "Bugatti" and "Garage/Bugatti".
	/// </summary>
	public static readonly string[] CarNames = { "Subaru", "Lancer", "Bugatti" };
	/// <summary>
	/// Prefabs is the only method that sets these, and WayLevel the only one that reads them, so
	/// every way level shares the same road, traffic and cop objects.
	/// </summary>
	static Transform road, road_so, traffic, cop;
	static GameObject dust, wheelPS;

	public static void Register()
	{
		Host.Level("logo", Logo);
		Host.Level("menu", MenuLevel);
		for (int i = 1; i <= 9; i++)
		{
			// The copy is needed because a C# for loop keeps one i for all passes. Lambdas
			// capturing i would all see 10 once the loop ends, and every way level would be built
			// with n = 10.
			int n = i;
			Host.Level("way" + n, () => WayLevel(n));
		}
		Host.Level("namibia", Namibia);
		Host.Asset(Prefabs);
	}

	/// <summary>
	/// The parent is set before localPosition, so at is taken in the parent's space; with a null
	/// parent it is a world position.
	/// </summary>
	static GameObject Obj(string name, Transform parent, Vector3 at, params Type[] types)
	{
		GameObject g = new GameObject(name, types);
		g.transform.parent = parent;
		g.transform.localPosition = at;
		return g;
	}

	static GameObject Label(string name, Transform parent, string text, bool active = true)
	{
		// Every label is a bare Text with no font or layout; passing active as false builds it
		// hidden.
		GameObject g = Obj(name, parent, Vector3.zero, typeof(Text));
		g.GetComponent<Text>().text = text;
		g.SetActive(active);
		return g;
	}

	static Mesh Box(float x, float y, float z)
	{
		// Bits 0, 1 and 2 of i choose the sign of x, y and z, so i = 5 (binary 101) gives corner
		// (x, -y, z). The two extra points are the centre of the +z face and the centre of the -x
		// face. No triangles are set, so the mesh carries vertices only.
		Vector3[] v = new Vector3[10];
		for (int i = 0; i < 8; i++)
			v[i] = new Vector3((i & 1) == 0 ? -x : x, (i & 2) == 0 ? -y : y, (i & 4) == 0 ? -z : z);
		v[8] = new Vector3(0, 0, z);
		v[9] = new Vector3(-x, 0, 0);
		return new Mesh { vertices = v };
	}

	static GameObject Fader(Transform canvas)
	{
		// The RectTransform listed among the types becomes the object's transform, and the image
		// is opaque black.
		GameObject f = Obj("Fader", canvas, Vector3.zero, typeof(RectTransform), typeof(Image), typeof(Fader));
		f.GetComponent<Image>().color = new Color(0, 0, 0);
		return f;
	}

	static GameObject Prefabs()
	{
		// Only i == 2 gets flag 1, which GarageCar turns into 1001 hp and 1888 kg; the other two
		// cars get 280 hp and 1400 kg.
		for (int i = 0; i < CarNames.Length; i++)
		{
			Host.Resource(CarNames[i], Car(CarNames[i]));
			Host.Resource("Garage/" + CarNames[i], GarageCar(CarNames[i], i == 2 ? 1 : 0));
		}
		GameObject ui = new GameObject("UIGameControl", typeof(UIGameControl));
		UIGameControl ugc = ui.GetComponent<UIGameControl>();
		// Both panels are children of ui, so they are stored inside the same resource.
		ugc.CarGamePanel = Label("CarGamePanel", ui.transform, "ThrottleDown/Up BrakeDown/Up LeftDown/Up RightDown/Up GearUp GearDown LightsClick ViewClick");
		ugc.WastedPanel = Label("WastedPanel", ui.transform, "ReplayClick");
		Host.Resource("GUI/UIGameControl", ui);
		// This fader is built with no parent, unlike the per-level faders that hang under a
		// canvas.
		Host.Resource("GUI/Fader", Fader(null));
		for (int i = 1; i <= 3; i++)
			Host.Resource("Effects/Fire" + i, new GameObject("Fire" + i));
		for (int i = 1; i <= 9; i++)
			Host.Resource("Cubemaps/way" + i, new Cubemap());
		// road_so differs from road only in its name and its tag.
		road = Road("road3");
		road_so = Road("road3_so");
		road_so.tag = "segment_special";
		// Traffic speeds run from 60 to 90, cop speeds from 180 to 220.
		traffic = TrafficCar("Traffic", 60, 90);
		cop = TrafficCar("Cop", 180, 220);
		dust = new GameObject("Dust", typeof(ParticleEmitter));
		wheelPS = new GameObject("WheelPS");
		// Only ui is returned; everything else reaches Host through Host.Resource or the static
		// fields.
		return ui;
	}

	// Lanes of the player's way at x 2, 6, 10 and of the oncoming one at -2, -6, -10.
	static Transform Road(string name)
	{
		GameObject g = new GameObject(name);
		for (int i = 1; i <= 3; i++)
		{
			// i = 1 puts vp1 at x 2 and ovp1 at x -2, the inner lanes; i = 3 puts them at 10 and
			// -10, the outer ones.
			Obj("vp" + i, g.transform, new Vector3(4 * i - 2, 0, 0));
			Obj("ovp" + i, g.transform, new Vector3(2 - 4 * i, 0, 0));
		}
		return g.transform;
	}

	static Transform TrafficCar(string name, float min_speed, float max_speed)
	{
		// A 2 x 3 x 4.5 collider on a 1000 kg body, tagged Traffic.
		GameObject g = new GameObject(name, typeof(Rigidbody), typeof(Collider), typeof(Vehicle), typeof(MidatorCarDamage));
		g.tag = "Traffic";
		g.rigidbody.mass = 1000;
		g.GetComponent<Collider>().size = new Vector3(2, 3, 4.5f);
		// Box takes half-sizes, so this body mesh spans 2 x 1.4 x 4.4.
		Obj("Body", g.transform, Vector3.zero, typeof(MeshFilter)).GetComponent<MeshFilter>().sharedMesh = Box(1, 0.7f, 2.2f);
		Obj("Engine", g.transform, new Vector3(0, 0.5f, 1.6f));
		Vehicle v = g.GetComponent<Vehicle>();
		v.min_speed = min_speed;
		v.max_speed = max_speed;
		// All four shadow points sit at the car's origin.
		v.shadow_left = Obj("shadow_left", g.transform, Vector3.zero).transform;
		v.shadow_right = Obj("shadow_right", g.transform, Vector3.zero).transform;
		v.shadow_left_r = Obj("shadow_left_r", g.transform, Vector3.zero).transform;
		v.shadow_right_r = Obj("shadow_right_r", g.transform, Vector3.zero).transform;
		return g.transform;
	}

	static MidatorOpeningParts Spoiler(string name, Transform car)
	{
		// Placed at (0, 1, -2) from the car, with an opening turn of -30 degrees about x.
		MidatorOpeningParts p = Obj(name, car, new Vector3(0, 1, -2), typeof(MidatorOpeningParts)).GetComponent<MidatorOpeningParts>();
		p.OpenAngles = new Vector3(-30, 0, 0);
		return p;
	}

	static GameObject GarageCar(string name, int flag)
	{
		GameObject g = new GameObject(name, typeof(GarageCarDescription));
		GarageCarDescription d = g.GetComponent<GarageCarDescription>();
		d.CarName = name;
		d.CountryFlag = flag;
		d.Power = flag == 1 ? "1001 hp" : "280 hp";
		d.Weight = flag == 1 ? "1888 kg" : "1400 kg";
		d.Drive = "4WD";
		// The garage Bugatti gets two spoiler parts, while the driven Bugatti built by Car gets
		// one, wired to MidatorSpeedTransform.
		if (name == "Bugatti")
		{
			Spoiler("Spoiler", g.transform);
			Spoiler("Spoiler2", g.transform);
		}
		return g;
	}

	static GameObject Car(string name)
	{
		GameObject car = new GameObject(name, typeof(Rigidbody), typeof(Drivetrain), typeof(AxisCarController), typeof(SoundController),
			typeof(MidatorNitroControl), typeof(MidatorCarDamage), typeof(InCarEffect), typeof(Axles));
		Transform t = car.transform;
		car.rigidbody.mass = 1200;
		// The Core collider sits on its own child object with no Rigidbody; the car's Rigidbody is
		// on the parent.
		GameObject core = Obj("Core", t, Vector3.zero, typeof(Collider));
		core.tag = "Core";
		core.GetComponent<Collider>().size = new Vector3(1.8f, 1.4f, 4.2f);
		GameObject body = Obj("Body", t, Vector3.zero, typeof(MeshFilter), typeof(MeshRenderer));
		body.GetComponent<MeshFilter>().sharedMesh = Box(0.9f, 0.7f, 2.1f);
		Obj("Engine", t, new Vector3(0, 0.5f, 1.6f));
		// The last letter picks the side, and "_F" picks front or rear. Wheel_RL ends in L and has
		// no _F, so it goes to (-0.8, -0.4, -1.3).
		foreach (string w in new[] { "Wheel_FL", "Wheel_FR", "Wheel_RL", "Wheel_RR" })
			Obj(w, t, new Vector3(w.EndsWith("L") ? -0.8f : 0.8f, -0.4f, w.Contains("_F") ? 1.3f : -1.3f));

		AxisCarController ax = car.GetComponent<AxisCarController>();
		ax.Spotlight = Obj("Spotlight", t, new Vector3(0, 0.5f, 2.2f)).transform;
		ax.SpotlightFar = Obj("SpotlightFar", t, new Vector3(0, 0.5f, 2.2f)).transform;
		// Inside and outside renderers are kept apart: Inside is an object of its own, and the
		// outside list holds only the body's renderer.
		ax.Inside_meshes = new[] { Obj("Inside", t, Vector3.zero, typeof(MeshRenderer)).GetComponent<MeshRenderer>() };
		ax.Outside_meshes = new[] { body.GetComponent<MeshRenderer>() };
		ax.lightMaterials = new[] { new Material() };
		ax.reflectionMaterials = new[] { new Material() };
		// CamP1 and CarCam share the point (0, 1.1, -0.2), while CamP2 sits 3 up and 8 behind.
		ax.CamP1 = Obj("Fixed_Camera_1", t, new Vector3(0, 1.1f, -0.2f)).transform;
		ax.CamP2 = Obj("Fixed_Camera_2", t, new Vector3(0, 3, -8)).transform;
		car.GetComponent<InCarEffect>().CarCam = Obj("CarCam", t, new Vector3(0, 1.1f, -0.2f)).transform;

		MidatorNitroControl nc = car.GetComponent<MidatorNitroControl>();
		nc.top_speed_simple = 200;
		nc.top_speed_nitro = 260;
		nc.Nitro_Exaust = new Material();
		GameObject flame = Obj("NitroFlame", t, new Vector3(0, 0.3f, -2.2f));
		// The nitro flame starts inactive and is the only entry in nitrous.
		flame.SetActive(false);
		nc.nitrous = new[] { flame.transform };

		MidatorCarDamage cd = car.GetComponent<MidatorCarDamage>();
		// The damage mesh list holds the body's own MeshFilter, the same one the Box mesh went
		// into.
		cd.optionalMeshList = new[] { body.GetComponent<MeshFilter>() };
		cd.save_mesh = true;
		cd.maxForceToWaste = 0.8f;
		cd.OptionalPoints = new[] { Obj("Bumper", t, new Vector3(0, 0, 2.1f)).transform };

		if (name == "Bugatti")
		{
			// The non-generic AddComponent returns Component, hence the cast; the open threshold
			// (25) lies above the close threshold (15).
			MidatorSpeedTransform st = (MidatorSpeedTransform)car.AddComponent(typeof(MidatorSpeedTransform));
			st.above_speed_open = 25;
			st.below_speed_close = 15;
			st.OpeningParts = Spoiler("Spoiler", t);
		}
		return car;
	}

	static void Logo()
	{
		// Both switch objects name the same next level, "menu".
		new GameObject("NextScene", typeof(NextScene)).GetComponent<NextScene>().NextSceneName = "menu";
		new GameObject("LoadNextScene", typeof(LoadNextScene)).GetComponent<LoadNextScene>().NextScene = "menu";
	}

	static void MenuLevel()
	{
		// The canvas is a bare transform with no Canvas component; it only groups the UI objects.
		Transform canvas = new GameObject("Canvas").transform;
		Menu m = new GameObject("Menu", typeof(Menu)).GetComponent<Menu>();
		m.blackImage = Obj("blackImage", canvas, Vector3.zero).transform;
		m.blackImage2 = Obj("blackImage2", canvas, Vector3.zero).transform;
		m.AfricaImage = Obj("AfricaImage", canvas, Vector3.zero, typeof(Image)).transform;
		m.AfricaBackground = m.AfricaImage.GetComponent<Image>();
		m.AfricaCaption = Label("AfricaCaption", canvas, "Africa").transform;
		m.btnStartLeft = Label("btnStartLeft", canvas, "[Start]").transform;
		m.btnStartRight = Label("btnStartRight", canvas, "[Start>]").transform;
		m.btnExit = Label("btnExit", canvas, "[Exit]").transform;
		m.btnCars = Label("btnCars", canvas, "[Cars]").transform;
		// These four buttons start hidden, while the ones above start shown.
		m.btnSelectCar = Label("btnSelectCar", canvas, "[Select]", false).transform;
		m.btnCarMinus = Label("btnCarMinus", canvas, "[<]", false).transform;
		m.btnCarPlus = Label("btnCarPlus", canvas, "[>]", false).transform;
		m.btnCarIsLocked = Label("btnCarIsLocked", canvas, "[Locked]", false).transform;
		// The four car text fields start empty.
		m.car_desc = Label("car_desc", canvas, "").GetComponent<Text>();
		m.car_power = Label("car_power", canvas, "").GetComponent<Text>();
		m.car_weight = Label("car_weight", canvas, "").GetComponent<Text>();
		m.car_drive = Label("car_drive", canvas, "").GetComponent<Text>();
		// GarageCar only ever sets CountryFlag to 0 or 1, and this array has exactly those two
		// entries, in that order.
		m.flags = new[] { Label("flag0", canvas, "Japan", false).transform, Label("flag1", canvas, "France", false).transform };
		m.CarNames = CarNames;
		m.CarPos = new GameObject("CarPos").transform;
		m.MapWindow = Obj("MapWindow", canvas, Vector3.zero);
		// WayNumber i lines up with the level names "way1" to "way9" that Register adds.
		for (int i = 1; i <= 9; i++)
			Label("MapPoint" + i, m.MapWindow.transform, "way" + i).AddComponent<MapPoint>().WayNumber = i;
		// The window is turned off after its children are added. The points stay active themselves
		// but are inactive in the hierarchy until the window is switched on.
		m.MapWindow.SetActive(false);
		// Six colours running from a dark violet to near white.
		m.sunrise = new[] { new Color(0.1f, 0, 0.2f), new Color(0.4f, 0.1f, 0.2f), new Color(0.8f, 0.3f, 0.1f), new Color(1, 0.6f, 0.2f), new Color(1, 0.8f, 0.5f), new Color(1, 1, 0.9f) };
		new GameObject("MidatorAppodeal", typeof(MidatorAppoDeal));
		Fader(canvas);
	}

	static void WayLevel(int n)
	{
		Way w = new GameObject("way", typeof(Way)).GetComponent<Way>();
		w.wayLength = 2000;
		w.SO_distance = 1000;
		w.pattern = new[] { road };
		w.pattern_so = road_so;
		// With n from 1 to 9, density runs from 0.05 on way1 to 0.45 on way9.
		w.vehicle_density_30m = 0.05f * n;
		w.vehicle_sample = new[] { traffic };
		// A single cop entry, at 300.
		w.CopCarsAt = new[] { 300 };
		GameObject cam = new GameObject("Camera", typeof(Camera), typeof(GameCamera));
		// The MainCamera tag is what Camera.main looks for.
		cam.tag = "MainCamera";
		cam.GetComponent<GameCamera>().mode = GameCamera.CameraMode.Outside;
		new GameObject("Light", typeof(Light));
		// Three sound objects, each just an AudioSource, told apart by name.
		foreach (string s in new[] { "NitroSound", "GetNitroSound", "OffNitroSound" })
			new GameObject(s, typeof(AudioSource));

		Transform canvas = new GameObject("Canvas").transform;
		foreach (string s in new[] { "SpeedIndicator", "DistanceIndicator" })
			Obj(s, canvas, Vector3.zero, typeof(Image), typeof(MidatorSmileStripe)).GetComponent<MidatorSmileStripe>().defaultColor = new Color(1, 1, 1);
		foreach (string s in new[] { "t_speed", "t_gear", "t_distance" })
			Obj(s, canvas, Vector3.zero, typeof(TextFxNative));
		w.t_wasted = Label("t_wasted", canvas, "WASTED", false);

		new GameObject("Cops", typeof(Cops)).GetComponent<Cops>().cop_sample = cop;
		Obj("view_obtacle", null, new Vector3(0, 0, 1000), typeof(far_forest_obtacle));
		new GameObject("AddWheelDustToPlayer", typeof(AddWheelDustToPlayer)).GetComponent<AddWheelDustToPlayer>().DustEmitter = dust;
		new GameObject("AddWheelPSToPlayer", typeof(AddWheelPSToPlayer)).GetComponent<AddWheelPSToPlayer>().WheelPS = wheelPS;
		// Placed at x ±12, just outside the outer lanes at ±10 that Road lays out.
		Obj("DustLeft", null, new Vector3(-12, 0, 0));
		Obj("DustRight", null, new Vector3(12, 0, 0));
		// x 2 is the x of vp1, the player's inner lane.
		Obj("Nitro", null, new Vector3(2, 1, 150), typeof(MidatorNitro));

		// scenery
		Obj("Fish", null, new Vector3(-30, -1, 50), typeof(Fish));
		Obj("Izu", null, new Vector3(30, 0, 300), typeof(MeshRenderer), typeof(Izu)).GetComponent<MeshRenderer>().materials = new[] { new Material(), new Material(), new Material() };
		Obj("MidatorRotator", null, new Vector3(-40, 0, 200), typeof(MidatorRotator));
		Obj("SimpleRotator", null, new Vector3(40, 0, 200), typeof(SimpleRotator));
		Obj("WindmillRotor", null, new Vector3(-50, 10, 400), typeof(WindmillRotor));
		Obj("MidatorSprite", null, new Vector3(20, 5, 100), typeof(MidatorSprite));
		Obj("MidatorVegetable", null, new Vector3(-20, 0, 100), typeof(MidatorVegetable));
		Obj("Rain", null, Vector3.zero, typeof(RainFollow));
		Obj("Trace", null, Vector3.zero, typeof(Trace));
		new GameObject("CamBackground", typeof(CamBackground));
		new GameObject("NguiColorer", typeof(UISprite), typeof(NguiColorer));
	}

	static void Namibia()
	{
		// The last level holds a caption and a fader, with FinishScene on an object of its own.
		Transform canvas = new GameObject("Canvas").transform;
		new GameObject("FinishScene", typeof(FinishScene));
		Label("Caption", canvas, "Namibia: the tour is done");
		Fader(canvas);
	}
}
