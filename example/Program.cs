// The example host: loads scene 0 as the game does on start, then runs a script of frames, input, clicks,
// slider moves and prints (a file named on the command line, or standard input).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Host
{
	static float mouseX, mouseY;
	static int mouseFrames;

	public static void Start(int scene = 0)
	{
		Engine.Reset();
		Scenes.Register();
		Application.quitRequested = false;
		Input.Set(new KeyCode[0]);
		SceneManager.LoadScene(scene);
		Engine.Step();
		Engine.Step();
	}

	/// <summary>Runs one line of the script; false once the program has quit.</summary>
	public static bool Run(string line)
	{
		var words = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return true;
		float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
		if (int.TryParse(words[0], out int frames))
		{
			var keys = words.Skip(1).Select(k => Enum.Parse<KeyCode>(k)).ToList();
			for (int i = 0; i < frames && !Application.quitRequested; i++) Frame(keys);
		}
		else if (words[0] == "mouse")
		{
			(mouseX, mouseY, mouseFrames) = (Number(1), Number(2), words.Length > 3 ? int.Parse(words[3]) : 1);
		}
		else if (words[0] == "click")
		{
			var button = Scenes.buttons.FirstOrDefault(b => b.name == words[1] && b.panel.activeInHierarchy);
			if (button.press == null) Console.WriteLine($"no shown panel has the button {words[1]}");
			else Safe(button.press);
		}
		else if (words[0] == "slider")
		{
			var settings = Scenes.settings;
			if (!settings.gameObject.activeInHierarchy) Console.WriteLine("the settings panel is not shown");
			else if (words[1] == "sens") { settings.sensSl.value = Number(2); Safe(settings.ChangeSens); }
			else { settings.volumeSl.value = Number(2); Safe(settings.ChangeVolume); }
		}
		else if (words[0] == "print") Console.WriteLine(Print());
		else Console.WriteLine($"unknown line: {line}");
		if (Application.quitRequested) Console.WriteLine("quit");
		return !Application.quitRequested;
	}

	static void Safe(Action press)
	{
		try { press(); }
		catch (Exception e) { Debug.LogException(e); }
	}

	static void Frame(List<KeyCode> keys)
	{
		bool moving = 0 < mouseFrames--;
		Input.Set(keys, moving ? mouseX : 0, moving ? mouseY : 0);
		Engine.Step();
	}

	/// <summary>One line of what a screen would show.</summary>
	public static string Print()
	{
		var parts = new List<string> { $"scene {Engine.scene} {(Stats.instance ? Stats.instance.gameState : GameStates.na)}" };
		var player = Player.instance;
		if (Engine.scene == 1 && player)
		{
			var c = player.Controller;
			var hand = PlayerCamera.instance.animatorInHandContainer;
			var steps = player.as_footsteps;
			parts.Add($"player {player.transform.position} grounded {c.isGrounded} crouching {c.isCrouching} sprinting {c.isSprinting}"
				+ $" emmiters {player.emmiters} alive {player.isAlive} lidar {player.lidar_ps.emission.enabled}");
			parts.Add($"body {(player.animator.stateName == "" ? "-" : player.animator.stateName)} hand Walk {hand.GetBool("Walk")} x{hand.speed} steps {(steps.clip ? steps.clip.name : "-")} playing {steps.isPlaying}");
			parts.Add(string.Join(" ", Scenes.bots.Where(b => b).Select((b, i) => $"bot{i} {b.state} {b.transform.position}")));
		}
		if (Engine.scene == 1)
			parts.Add($"settings {Scenes.settings.gameObject.activeInHierarchy} pause {Scenes.pause.activeInHierarchy} exit {Scenes.exit.activeInHierarchy}"
				+ $" end {Scenes.end.activeInHierarchy} {Scenes.end.GetComponent<UnityEngine.UI.Image>().color}");
		else parts.Add($"settings {Scenes.settings.gameObject.activeInHierarchy}");
		parts.Add($"volume {AudioListener.volume:F2} paused {AudioListener.pause} cursor {Cursor.lockState}");
		parts.Add($"prefs sens {PlayerPrefs.GetFloat("sens"):F2} volume {PlayerPrefs.GetFloat("volume"):F2}");
		return string.Join(" | ", parts);
	}

	public static void Main(string[] args)
	{
		Start();
		var script = args.Length > 0 ? File.ReadAllText(args[0]) : Console.In.ReadToEnd();
		foreach (var line in script.Split('\n'))
			if (!Run(line.TrimEnd('\r'))) return;
	}
}
