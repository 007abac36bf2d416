using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// The host's part that Unity's player takes: loads the scene named by the first argument (Blank, the
/// boot scene, by default) and runs frames while it reads one command a line from standard input.
/// </summary>
public static class Program
{
	const string Usage = "commands: click X Y, tap NAME, key NAME, wait SECONDS, show";

	public static void Main(string[] args)
	{
		Scenes.Add();
		if (args.Contains("--android"))
		{
			Application.platform = RuntimePlatform.Android;
		}
		// The first argument not starting with "--" names the level, so "--android Menu" loads
		// Menu; LoadLevel only queues the name.
		Application.LoadLevel(args.FirstOrDefault(a => !a.StartsWith("--")) ?? "Blank");
		// The queued level loads at the start of a frame, so this frame builds it before any
		// command can refer to its objects.
		Player.Frame();

		string line;
		// HasQuit is tested before reading, so an Application.Quit during a frame ends the loop
		// without waiting for more input; end of input also ends it.
		while (!Player.HasQuit && (line = Console.ReadLine()) != null)
		{
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			float seconds = 0;
			try
			{
				switch (words.FirstOrDefault())
				{
				case "click":
					Player.Click(Number(words[1]), Number(words[2]));
					break;
				case "tap":
					UICamera.Tap(words[1]);
					break;
				case "key":
					Player.Key(Enum.Parse<KeyCode>(words[1]));
					break;
				case "wait":
					seconds = Number(words[1]);
					break;
				case "show":
					foreach (GameObject root in Player.Roots())
					{
						Show(root, 0);
					}
					break;
				case null:
					break;
				default:
					Console.WriteLine(Usage);
					break;
				}
			}
			catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
			{
				// A missing word throws IndexOutOfRangeException, a non-number throws
				// FormatException and a key name outside KeyCode throws ArgumentException from
				// Enum.Parse.
				Console.WriteLine(Usage);
			}
			// Runs after every line, blank or failed ones too, with zero seconds unless the line
			// was a valid wait.
			Player.Run(seconds);
		}
	}

	static float Number(string word)
	{
		// The invariant culture makes "1.5" parse the same whatever the machine's locale.
		return float.Parse(word, CultureInfo.InvariantCulture);
	}

	// An active object, indented by depth, with what it shows where that is not the default.
	static void Show(GameObject o, int depth)
	{
		// An inactive object prints nothing, and neither does any of its children.
		if (!o.activeSelf)
		{
			return;
		}
		string line = new string(' ', depth * 2) + o.name;
		Transform t = o.transform;
		if (!t.localPosition.Equals(Vector3.zero))
		{
			line += " at " + t.localPosition;
		}
		if (!t.localScale.Equals(Vector3.one))
		{
			line += " scale " + t.localScale;
		}
		UILabel label = o.GetComponent<UILabel>();
		if (label && label.text != null)
		{
			line += " \"" + label.text.Replace("\n", "\\n") + "\"";
		}
		UIWidget widget = o.GetComponent<UIWidget>();
		UIPanel panel = o.GetComponent<UIPanel>();
		// A widget's alpha wins over a panel's; an object with neither counts as 1, so it prints
		// no alpha.
		float alpha = widget ? widget.alpha : panel ? panel.alpha : 1;
		if (alpha != 1)
		{
			// "0.##" keeps at most two decimals, so 0.456 prints as 0.46 and 0.5 as 0.5.
			line += " alpha " + alpha.ToString("0.##", CultureInfo.InvariantCulture);
		}
		// Only red, green and blue are compared, because alpha is already reported above.
		if (widget && (widget.color.r != 1 || widget.color.g != 1 || widget.color.b != 1))
		{
			line += " colour " + new Vector3(widget.color.r, widget.color.g, widget.color.b);
		}
		UIButton button = o.GetComponent<UIButton>();
		if (button && !button.isEnabled)
		{
			line += " disabled";
		}
		foreach (AudioSource source in o.GetComponents<AudioSource>().Where(s => s.isPlaying))
		{
			line += " playing " + source.clip.name + " volume " + source.volume.ToString("0.##", CultureInfo.InvariantCulture);
		}
		Console.WriteLine(line);
		for (int i = 0; i < t.childCount; i++)
		{
			Show(t.GetChild(i).gameObject, depth + 1);
		}
	}
}
