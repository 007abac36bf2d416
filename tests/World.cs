using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine is one world: the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts in an empty world with no saved data, and reads what the game printed from Log.
/// </summary>
public abstract class World
{
	protected readonly StringWriter Log = new StringWriter();

	protected World()
	{
		Player.Reset();
		File.Delete(Path.Combine(AppContext.BaseDirectory, "ES2.txt"));
		Console.SetOut(Log);
	}
}
