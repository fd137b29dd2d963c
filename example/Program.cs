// The example host: builds the scenes, runs the frame loop on the engine stand-in, feeds it the
// commands read from standard input and prints what the game shows.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// The start scene comes from the first argument, or SplashScene if there is none. Scenes must
	/// be registered before it loads. Input is read until "quit", the end of input or a quit
	/// request from the engine.
	/// </summary>
	public static void Main(string[] args)
	{
		Scenes.Register();
		Engine.LoadScene(args.Length > 0 ? args[0] : "SplashScene");
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
		{
			// Splitting into at most two parts keeps the spaces in the rest, so "type hello world"
			// types "hello world".
			string[] words = line.Trim().Split(' ', 2);
			string rest = words.Length > 1 ? words[1] : "";
			if (words[0] == "quit") break;
			Run(words[0], rest);
		}
		Engine.Shutdown();
	}

	static void Run(string command, string rest)
	{
		float x, y;
		switch (command)
		{
			case "frames":
				// int.Parse throws on a count that is not a number. The loop stops early if a
				// frame asks to quit.
				for (int i = int.Parse(rest); i > 0 && !Engine.QuitRequested; i--) Engine.Frame();
				break;
			case "click":
				if (!Point(rest, out x, out y))
				{
					// A click that is not two numbers names a control by its text. It takes the
					// last recorded GUI call with that text and clicks its centre: x 100 and width
					// 40 give 120.
					GuiCall control = Engine.GuiCalls.LastOrDefault(c => c.text == rest);
					if (control == null) { Console.WriteLine("no control " + rest); return; }
					x = control.rect.x + control.rect.width / 2;
					y = control.rect.y + control.rect.height / 2;
				}
				Engine.Click = new Vector2(x, y);
				Engine.Frame();
				break;
			case "type":
				Engine.Typed = rest;
				Engine.Frame();
				break;
			case "key":
				Engine.Keys.Add((KeyCode)Enum.Parse(typeof(KeyCode), rest));
				Engine.Frame();
				break;
			case "touch":
				// A touch needs no frame; it stays held until "release".
				if (Point(rest, out x, out y)) Engine.Touch = new Vector2(x, y);
				break;
			case "release":
				Engine.Touch = null;
				break;
			case "poster":
				TrackableBehaviour.CameraSeesPoster(rest == "on");
				break;
			case "show":
				foreach (GuiCall call in Engine.GuiCalls) Console.WriteLine(call);
				break;
			case "":
				break;
			default:
				Console.WriteLine("unknown command " + command);
				break;
		}
	}

	static bool Point(string text, out float x, out float y)
	{
		string[] parts = text.Split(' ');
		// Both outs are set first because the && may skip one TryParse. The invariant culture
		// makes "1.5" parse the same way in any locale.
		x = y = 0;
		return parts.Length == 2 && float.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
			&& float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y);
	}
}
