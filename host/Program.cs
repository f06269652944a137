// The start: plays Unity's part for the game's scripts. It boots the game, then reads typed commands, one a
// line (see README.md): frames N, wait S, click NAME, swipe X0 Y0 X1 Y1 [S], look, quit.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	public const float FrameLength = 1f / 60f;

	public static int Main(string[] args)
	{
		Scenes.Boot(args);
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
			if (!Run(line))
				break;
		return 0;
	}

	/// <summary>Runs one typed command; false once the game should end.</summary>
	public static bool Run(string line)
	{
		string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return true;
		try
		{
			switch (words[0])
			{
				case "frames":
					Engine.RunFrames(int.Parse(words[1]), FrameLength);
					break;
				case "wait":
					Engine.RunFrames((int)Math.Round(Number(words[1]) / FrameLength), FrameLength);
					break;
				case "click":
					Click(words[1]);
					break;
				case "swipe":
					Swipe(new Vector2(Number(words[1]), Number(words[2])), new Vector2(Number(words[3]), Number(words[4])), words.Length > 5 ? Number(words[5]) : 0.6f);
					break;
				case "look":
					Console.Write(Look());
					break;
				case "quit":
					return false;
				default:
					Console.WriteLine("Unknown command: " + words[0]);
					break;
			}
		}
		catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
		{
			Console.WriteLine("Usage: frames N | wait S | click NAME | swipe X0 Y0 X1 Y1 [S] | look | quit");
		}
		return !Engine.QuitRequested;
	}

	private static float Number(string word) { return float.Parse(word, CultureInfo.InvariantCulture); }

	/// <summary>Invokes the onClick of the active button of that name, as a tap on it would.</summary>
	public static void Click(string name)
	{
		Button button = Engine.SceneObjects().Where(go => go.name == name).Select(go => go.GetComponent<Button>()).FirstOrDefault(b => b != null);
		if (button == null)
			Console.WriteLine("No active button " + name);
		else if (!button.interactable)
			Console.WriteLine(name + " is not interactable");
		else
			button.onClick.Invoke();
	}

	/// <summary>Presses at from, moves to to over the given seconds and lets go, a frame at a time.</summary>
	public static void Swipe(Vector2 from, Vector2 to, float seconds)
	{
		int steps = Math.Max(1, (int)Math.Round(seconds / FrameLength));
		for (int i = 0; i <= steps; i++)
		{
			Engine.SetPointer(from + (to - from) * ((float)i / steps), true);
			Engine.RunFrame(FrameLength);
		}
		Engine.SetPointer(to, false);
		Engine.RunFrame(FrameLength);
	}

	/// <summary>The screen as text: each visible renderer's object and position, then each active UI text.</summary>
	public static string Look()
	{
		var screen = new StringBuilder("Level " + Application.loadedLevel + "\n");
		foreach (GameObject go in Engine.SceneObjects())
		{
			Renderer r = go.renderer;
			if (r != null && r.isVisible)
				screen.AppendFormat(CultureInfo.InvariantCulture, "  {0} at ({1:F0}, {2:F0})\n", go.name, go.transform.position.x, go.transform.position.y);
		}
		foreach (Text text in Engine.SceneObjects().Select(go => go.GetComponent<Text>()).Where(t => t != null))
			screen.AppendFormat("  {0}: \"{1}\"\n", text.name, text.text);
		return screen.ToString();
	}
}
