/*
 * Drives the sound manager, the saved-data file and the CSV reader directly, inside the empty
 * world and file that World gives each test. Music volumes are checked frame by frame as fades
 * run, and saved values are read back both through the API and from the text file.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class ServiceTests : World
{
	[Fact]
	public void SoundManagerFadesMusicInAndOutOverFrames()
	{
		// A saved music volume of 0.5 caps the fade-in: halfway through its 1 s the volume is
		// about 0.25, and by 1.1 s it is 0.5 and no longer fading.
		SaveDataManager.SaveData("MusicsVolume", 0.5f);
		SoundManager sounds = SoundManager.Instance;
		sounds.LoadSounds("Intro");
		Assert.Equal("Intro", sounds.LoadedSceneName);

		AudioSource music = sounds.PlayMusic("MUS_MENU", true, 1f);
		sounds.PlayMusic("SND_BUTTON", true, 1f);
		Assert.Equal(0f, music.volume);
		Player.Run(0.5f);
		Assert.InRange(music.volume, 0.2f, 0.3f);
		Assert.True(sounds.IsFadingIn("MUS_MENU", false));
		Player.Run(0.6f);
		Assert.Equal(0.5f, music.volume);
		Assert.False(sounds.IsFadingIn("MUS_MENU", false));

		bool stopped = false;
		// Fading out over 0.5 s from 0.5 gives about 0.25 at 0.25 s; by 0.6 s the music has
		// stopped and the callback has run.
		sounds.StopMusic("MUS_MENU", 0.5f, () => stopped = true);
		sounds.StopMusic("SND_BUTTON", 0.5f, null);
		Assert.True(sounds.IsFadingOut(music, "MUS_MENU", false));
		Player.Run(0.25f);
		Assert.InRange(music.volume, 0.2f, 0.3f);
		Player.Run(0.35f);
		Assert.True(stopped);
		Assert.False(music.isPlaying);
		Assert.False(sounds.IsPlaying("MUS_MENU"));

		// A music that ended by itself is stopped at once, its callback run, and it plays again.
		bool ended = false;
		sounds.PlayMusic("SND_BUTTON", false, 0);
		Player.Run(0.3f);
		sounds.StopMusic("SND_BUTTON", 0.5f, () => ended = true);
		Assert.True(ended);
		Assert.NotNull(sounds.PlayMusic("SND_BUTTON", false, 0));

		// Once unloaded, no scene's sounds are known and PlayMusic returns null.
		sounds.UnloadSounds();
		Assert.Null(sounds.LoadedSceneName);
		Assert.Null(sounds.PlayMusic("MUS_MENU", true, 0));
	}

	[Fact]
	public void SoundManagerRefusesRepeatsUnknownNamesAndCallsWhileStoppingAll()
	{
		SoundManager sounds = SoundManager.Instance;
		// Loading Game leaves no scene's sounds loaded, so Intro is loaded next.
		sounds.LoadSounds("Game");
		Assert.Null(sounds.LoadedSceneName);
		sounds.LoadSounds("Intro");

		// With no fade and no saved volume, music starts at 1; playing it again or an unknown name
		// gives null, the latter with a logged message.
		AudioSource music = sounds.PlayMusic("MUS_MENU", true, 0);
		Assert.Equal(1f, music.volume);
		Assert.Null(sounds.PlayMusic("MUS_MENU", true, 0));
		Assert.Null(sounds.PlayMusic("MUS_NONE", true, 0));
		Assert.Contains("Music with name \"MUS_NONE\" not found", Log.ToString());

		// With the flag set, the second PlaySound of a sound already playing is refused: only one
		// button sound is logged.
		sounds.PlaySound("SND_BUTTON", true);
		sounds.PlaySound("SND_BUTTON", true);
		Assert.Equal(2, Log.ToString().Split("sound: Button").Length);
		sounds.StopSound("SND_BUTTON");
		Assert.False(sounds.IsPlaying("SND_BUTTON"));

		// With the cap at 3, the third PlaySound is the one that logs the cap.
		sounds.MaxAudioSources = 3;
		sounds.PlaySound("SND_BUTTON");
		sounds.PlaySound("SND_BUTTON");
		Assert.DoesNotContain("Maximum number", Log.ToString());
		sounds.PlaySound("SND_BUTTON");
		Assert.Contains("Maximum number of Audio Sources reached", Log.ToString());
		Assert.Equal(64, sounds.getPeekValue().Length);

		// While all musics fade out, a single StopMusic is refused, its callback runs at once and
		// the music keeps playing; getPeekValue gives null until all have stopped after 1 s.
		bool all = false, refused = false;
		sounds.StopAllMusics(1f, () => all = true);
		sounds.StopMusic("MUS_MENU", 0, () => refused = true);
		Assert.True(refused);
		Assert.True(sounds.IsPlaying("MUS_MENU"));
		Assert.Null(sounds.getPeekValue());
		Player.Run(1.1f);
		Assert.True(all);
		Assert.Equal(0f, music.volume);
		Assert.False(music.isPlaying);
		Assert.False(sounds.IsPlaying("MUS_MENU"));
	}

	[Fact]
	public void SavedDataKeepsValuesInItsFileWithDefaultsForMissingKeys()
	{
		// With the file deleted, the version is empty and a missing key returns the given default.
		Assert.Equal(string.Empty, SaveDataManager.LoadDataVersion());
		Assert.False(SaveDataManager.HasSavedData("Tutorial"));
		Assert.Equal(3, SaveDataManager.LoadData("Level", 3));

		SaveDataManager.SaveDataVersion("1.2");
		// A key saved without a value reads back as "true"; values are written as key, tab, value
		// lines in ES2.txt, and SoundManager reads its volume from there.
		SaveDataManager.SaveData("Tutorial");
		SaveDataManager.SaveData("SoundsVolume", 0.25f);

		Assert.Contains("SoundsVolume\t0.25", File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "ES2.txt")));
		Assert.Equal("1.2", SaveDataManager.LoadDataVersion());
		Assert.True(SaveDataManager.HasSavedData("Tutorial"));
		Assert.Equal("true", SaveDataManager.LoadData<string>("Tutorial"));
		Assert.Equal(0.25f, SaveDataManager.LoadData("SoundsVolume", 0.8f));
		Assert.Equal(0.25f, SoundManager.Instance.SoundsVolume);
	}

	[Fact]
	public void CsvReaderSplitsGridsAndLines()
	{
		// Cells are split by semicolons and indexed [column, row]; the grid has one column and one
		// row more than the text, the doubled quotes in ""c"" become single ones, and cells past a
		// short row's end are null.
		string[,] grid = CsvReader.SplitCsvGrid("a;b;\"\"c\"\"\nd");
		Assert.Equal(4, grid.GetLength(0));
		Assert.Equal(3, grid.GetLength(1));
		Assert.Equal("\"c\"", grid[2, 0]);
		Assert.Equal("d", grid[0, 1]);
		Assert.Null(grid[1, 1]);

		CsvReader.DebugOutputGrid(grid);
		Assert.Contains("a|b|\"c\"|<>\nd|||<>\n", Log.ToString());

		// SplitCsvLine splits on commas, keeps an empty field, keeps a comma inside quotes and
		// leaves doubled quotes as they are.
		Assert.Equal(new[] { "a", "", "b,c", "x\"\"y" }, CsvReader.SplitCsvLine("a,,\"b,c\",\"x\"\"y\""));
	}
}
