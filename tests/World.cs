using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine is one world: the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts as a new run of the program: an empty world, no saved data and the boot scene's
/// target back to its first value. Log holds what the game printed.
/// </summary>
public abstract class World
{
	protected readonly StringWriter Log = new StringWriter();

	protected World()
	{
		Player.Reset();
		File.Delete(Path.Combine(AppContext.BaseDirectory, "ES2.txt"));
		typeof(SceneRedirector).GetField("SceneToLoad", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, "Menu");
		Console.SetOut(Log);
	}

	// Loads a scene of the example as the program does, and runs its first frame.
	protected static void Load(string scene)
	{
		Scenes.Add();
		Application.LoadLevel(scene);
		Player.Frame();
	}

	protected static void Click(float x, float y)
	{
		Player.Click(x, y);
		Player.Frame();
	}

	protected static void Tap(string name)
	{
		UICamera.Tap(name);
		Player.Frame();
	}

	protected static Window Panel(int index)
	{
		return WindowContainer.Instance.WindowList[index];
	}

	// Only the focused panel plays its ambient sound.
	protected static bool InView(int index)
	{
		return Panel(index).AmbientAudioSourceObject.audio.isPlaying;
	}
}
