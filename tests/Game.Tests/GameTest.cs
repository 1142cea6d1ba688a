using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Every test starts from a fresh engine with the example's levels and prefabs, PlayerPrefs cleared.
public abstract class GameTest
{
	protected GameTest()
	{
		Host.Reset();
		Scenes.Register();
	}

	protected static GameObject Find(string name) => GameObject.Find(name);
	protected static T Find<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();
	protected static void Tap(string obj, string method) => GameObject.Find(obj).SendMessage(method);

	// A race level after its first frame; traffic only where the test asks for it.
	protected static Way Race(string level = "way1", float density = 0)
	{
		Host.Load(level);
		Find<Way>("way").vehicle_density_30m = density;
		Host.Frame();
		return Find<Way>("way");
	}

	protected static string Output(Action act)
	{
		TextWriter old = Console.Out;
		StringWriter w = new StringWriter();
		Console.SetOut(w);
		try { act(); } finally { Console.SetOut(old); }
		return w.ToString();
	}
}
