// Test helper: starts a scene through the example host, with settings in a fresh file, and runs script lines.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Game
{
	public static StringWriter Log = new StringWriter();

	public static void FreshPrefs() => PlayerPrefs.Path = Path.Combine(Path.GetTempPath(), "maze-tests", Guid.NewGuid() + ".txt");

	public static void Start(int scene, bool freshPrefs = true)
	{
		if (freshPrefs) FreshPrefs();
		Console.SetOut(Log = new StringWriter());
		Host.Start(scene);
	}

	/// <summary>Runs script lines as the host does; an exception that a script logged fails the test.</summary>
	public static void Run(params string[] lines)
	{
		foreach (var line in lines) Host.Run(line);
		var log = Log.ToString(); int at = log.IndexOf("[Exception]"); Assert.True(at < 0, at < 0 ? "" : log.Substring(at, System.Math.Min(900, log.Length - at)));
	}

	public static Player P => Player.instance;
	public static PlayerController C => PlayerController.instance;

	public static GameObject Find(string name) => Engine.Objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
	public static int Count(string name) => Engine.Objects.Count(o => o.name == name && o.activeInHierarchy);
}
