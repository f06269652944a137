using System;
using System.IO;
using System.Reflection;
using SniperSquirrel.FallingObject;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game through the host, with a save folder of its own, and plays it as a player would.</summary>
static class Play
{
	public static GameManager Game { get { return GameManager.Instance; } }

	public static void Boot(params string[] args)
	{
		Engine.DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Scenes.Boot(args);
	}

	/// <summary>Boots, waits for the menu and starts endless play; the spawner is held back unless asked.</summary>
	public static void Endless(bool spawning = false, params string[] args)
	{
		Boot(args);
		Wait(2);
		Program.Click("StartBtn");
		Engine.RunFrame(Program.FrameLength);
		((SpawnManager)UnityEngine.Object.FindObjectOfType(typeof(SpawnManager))).enabled = spawning;
		Engine.RunFrame(Program.FrameLength);
	}

	public static void Wait(float seconds) { Engine.RunFrames((int)Math.Round(seconds / Program.FrameLength), Program.FrameLength); }

	public static string Text(string name) { return GameObject.Find(name).GetComponent<Text>().text; }

	/// <summary>A falling object made and set up as the spawner makes its pool, then dropped at the position.</summary>
	public static T Drop<T>(string prefab, Vector3 position) where T : FallingObjectBase
	{
		var go = (GameObject)UnityEngine.Object.Instantiate(Scenes.Prefabs[prefab]);
		var spawner = UnityEngine.Object.FindObjectOfType(typeof(SpawnManager));
		typeof(SpawnManager).GetMethod("boxInit", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(spawner, new object[] { go });
		go.transform.position = position;
		var fo = go.GetComponent<T>();
		fo.Drop();
		return fo;
	}
}
