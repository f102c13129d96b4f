// The start: builds the scene, plays the engine's part and reads commands from standard input, one a line:
//   <object> <method> [object]   what a button or a contact does (the argument names another object)
//   key <KeyCode>                that key is down for one frame
//   wait <seconds>               game time passes
// After each command it prints what a player would see.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program
{
	static GameManagerScript manager;

	public static void Main()
	{
		Start();
		string line;
		while (!Application.quit && (line = Console.ReadLine()) != null) Command(line);
	}

	public static GameManagerScript Start()
	{
		manager = Scene.Build();
		Engine.Frame();
		Show(new Dictionary<string, int>());
		return manager;
	}

	public static void Command(string line)
	{
		var before = new Dictionary<string, int>(PlayerPrefs.all);
		var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length < 2) return;
		try
		{
			if (words[0] == "key")
			{
				Input.down.Add(Enum.Parse<KeyCode>(words[1]));
				Engine.Frame();
				Input.down.Clear();
			}
			else if (words[0] == "wait") Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
			else if (GameObject.Find(words[0]) is GameObject target)
			{
				target.SendMessage(words[1], words.Length > 2 ? GameObject.Find(words[2]) : null);
				Engine.Frame();
			}
			else Console.WriteLine("no " + words[0] + " is shown");
		}
		catch (Exception e)
		{
			Console.WriteLine("error: " + e.Message);
		}
		Show(before);
	}

	static void Show(Dictionary<string, int> before)
	{
		var shown = GameObject.all.Where(g => g.activeInHierarchy).ToList();
		var screens = manager.NGUIObject.transform.children.Select(c => c.gameObject).Append(manager.GamePlay);
		Console.WriteLine("screens: " + string.Join(", ", screens.Where(g => g.activeSelf).Select(g => g.name)));
		Console.WriteLine("labels: " + string.Join(", ", shown.Select(g => g.GetComponent<UILabel>()).Where(l => l != null).Select(l => l.gameObject.name + " \"" + l.text + "\"")));
		var player = manager.GamePlay.GetComponent<GamePlayManager>().Player;
		if (player != null && player.activeInHierarchy) Console.WriteLine("player: size " + player.transform.localScale.x + ", force " + player.rigidbody.force);
		var changed = PlayerPrefs.all.Where(p => !before.TryGetValue(p.Key, out int value) || value != p.Value);
		if (changed.Any()) Console.WriteLine("settings: " + string.Join(", ", changed.Select(p => p.Key + "=" + p.Value)));
	}
}
