/*
 * Registers one builder per scene name with Player, and each builder creates GameObjects through
 * Make and wires their fields. Clicks and scripted events are bound by method name through
 * EventDelegate, so a renamed target method no longer matches the string here. Game builds the
 * largest scene: a UI root, a grid of nine windows with portals, a door in w[4], enemies, and
 * scripted places. Prefabs for later copies sit under an inactive parent. Sounds are silent clips
 * from Clip.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The game's four scenes, built from code as the scene files would hold them: objects, components and
/// the fields that wire them, and no game logic.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Each name becomes a button under MenuPanel whose click calls name + "Clicked" on
	/// MenuController, so "Play" calls PlayClicked.
	/// </summary>
	static readonly string[] MenuButtons = { "Play", "Trophy", "Help", "Leaderboards", "Credits" };
	static readonly string[] Overlays = { "Blood", "Electricity", "Acid" };

	public static void Add()
	{
		Player.AddScene("Blank", () => Make("SceneRedirector", null).AddComponent<SceneRedirector>());
		Player.AddScene("Menu", Menu);
		Player.AddScene("Intro", () =>
		{
			MakeCamera(null);
			Make("Intro", null).AddComponent<IntroController>();
		});
		Player.AddScene("Game", Game);
	}

	static void Menu()
	{
		MakeCamera(null);
		UIPanel panel = Make("MenuPanel", null).AddComponent<UIPanel>();
		MenuController menu = Make("Menu", null).AddComponent<MenuController>();
		menu.MenuPanel = panel;
		foreach (string name in MenuButtons)
		{
			Button(Make(name, panel.gameObject), menu, name + "Clicked");
		}
	}

	static void Game()
	{
		GameObject root = Make("UI Root", null);
		UIPanel rootPanel = root.AddComponent<UIPanel>();
		Camera camera = MakeCamera(root);
		GameObject background = Make("Background", root);
		background.AddComponent<UITexture>().width = 1024;
		background.AddComponent<UIBackground>().RootPanel = rootPanel;
		GameObject gameplayPanel = Make("GameplayPanel", root);
		GameObject topLeft = Make("TopLeft", gameplayPanel);
		// Screen.width / 2 is integer division, taken once at build time; with the default 1280 by
		// 1536 this puts TopLeft at (-640, 768, 0).
		topLeft.transform.localPosition = new Vector3(-Screen.width / 2, Screen.height / 2, 0);
		WindowContainer windows = Make("Windows", topLeft).AddComponent<WindowContainer>();
		windows.transform.localPosition = new Vector3(-860, 1394, 0);
		GameObject pause = Make("Pause", root);
		GameObject resume = Make("Resume", root);

		// Inactive, so that the prefabs never run and their copies do.
		GameObject prefabs = Make("Prefabs", null);
		// Only the parent is switched off, so each prefab keeps activeSelf true, and CopyTree
		// carries that flag into its copies.
		prefabs.SetActive(false);
		GameObject number = Make("Number", prefabs);
		// Number and its UILabel are on the same object, so the copy's MyLabel points at the
		// copy's own label through CopyFields.
		number.AddComponent<Number>().MyLabel = number.AddComponent<UILabel>();
		number.AddComponent<Animation>();
		GameObject gameOver = MakeEndWindow("GameOverWindow", prefabs);
		GameObject win = MakeEndWindow("WinWindow", prefabs);
		GameObject flashHint = Make("FlashHint", prefabs);
		flashHint.AddComponent<UIWidget>();
		GameObject damage = Make("PlayerDamageWindow", prefabs);
		damage.AddComponent<PlayerDamageWindowScript>();
		damage.AddComponent<UIWidget>();
		// Borders come first, then sounds, giving children such as BloodBorder and later
		// BloodSound with a clip named Blood.
		foreach (string overlay in Overlays)
		{
			Make(overlay + "Border", damage).AddComponent<UISprite>();
		}
		foreach (string overlay in Overlays)
		{
			MakeSound(Make(overlay + "Sound", damage), overlay, false);
		}
		GameObject enemyDeath = Make("EnemyDeath", prefabs);
		enemyDeath.AddComponent<Renderer>();

		// Gameplay is its own root outside UI Root and reaches the UI only through the fields set
		// below.
		GameplayController gameplay = Make("Gameplay", null).AddComponent<GameplayController>();
		gameplay.GUICamera = camera;
		gameplay.RootPanel = rootPanel;
		gameplay.GameplayPanel = gameplayPanel.AddComponent<UIPanel>();
		gameplay.Windows = windows;
		gameplay.RefuseEntranceSound = Clip("RefuseEntrance");
		gameplay.TransitToOtherSquareSound = Clip("Transit");
		gameplay.SomethingFeltOrWasHitSound = Clip("Hit");
		gameplay.GameOverExplosionSound = Clip("Explosion");
		gameplay.PainterSound = Clip("Painter");
		gameplay.PrefabNumber = number;
		gameplay.GameOverWindowPrefab = gameOver.transform;
		gameplay.WinWindowPrefab = win.transform;
		gameplay.FlashHintWindowPrefab = flashHint.transform;
		// Pause and Resume each get a UIButton whose click calls that same-named method on
		// GameplayController.
		Button(pause, gameplay, "Pause");
		Button(resume, gameplay, "Resume");

		windows.WindowList = new List<Window>();
		// Window i sits at column i % COLUMNS and row i / COLUMNS, and MakeWindow's edge tests
		// treat 2 as the last column and row.
		for (int i = 0; i < 9; i++)
		{
			windows.WindowList.Add(MakeWindow(i, windows, damage));
		}
		List<Window> w = windows.WindowList;

		// w[4] is the middle of the grid; it gets the door with nine lock and nine check sprites.
		Door door = w[4].gameObject.AddComponent<Door>();
		door.Locks = Enumerable.Range(0, 9).Select(i => Make("Lock" + i, w[4].gameObject).AddComponent<UISprite>()).ToList();
		door.Checks = Enumerable.Range(0, 9).Select(i => Make("Check" + i, w[4].gameObject).AddComponent<UISprite>()).ToList();
		// FinalLock calls Win on w[4], is removed after a touch and starts hidden.
		door.FinalLock = MakePlace(w[4], "FinalLock", true, w[4], "Win");
		door.FinalLock.gameObject.SetActive(false);
		// Touching Hint calls Flash on w[4] and then removes the place.
		MakePlace(w[4], "Hint", true, w[4], "Flash");
		Make("WhatWeDoLabel", w[4].gameObject).AddComponent<UILabel>();

		// Entry i is the kick direction for the enemy in window i, and each points toward w[4].
		// For example, 1 is top-middle and gets Down, 7 is bottom-middle and gets Up, and 4 itself
		// is Idle.
		WindowDirection[] towardCentre = { WindowDirection.Right, WindowDirection.Down, WindowDirection.Left, WindowDirection.Right, WindowDirection.Idle, WindowDirection.Left, WindowDirection.Right, WindowDirection.Up, WindowDirection.Left };
		for (int i = 0; i < 9; i++)
		{
			if (i != WindowContainer.FINAL_WINDOW_INDEX)
			{
				GameObject o = Make("Enemy" + i, w[i].gameObject);
				Enemy enemy = o.AddComponent<Enemy>();
				// Tapping the enemy calls its own Tap method.
				Button(o, enemy, "Tap");
				o.AddComponent<Animation>();
				MakeSound(o, "Enemy" + i, true);
				enemy.Img1 = Make("Img1", o).AddComponent<UISprite>();
				enemy.Img2 = Make("Img2", o).AddComponent<UISprite>();
				enemy.EnemyDeathParticleSystem = enemyDeath.transform;
				enemy.DirectionToKickPlayer = towardCentre[i];
				// These four windows also get a scripted place below: Painter, Vase, OldLady and
				// Curtain.
				enemy.Hidden = i == 3 || i == 5 || i == 7 || i == 8;
				w[i].CurrentEnemy = enemy;
			}
		}
		// w[1] is in row 0, so its Down portal exists and First finds it. The portal starts off,
		// and the enemy's delegate calls Enable on it, which opens the way to w[4].
		Portal portal1Down = w[1].Portals.First(p => p.DirectionToKickPlayer == WindowDirection.Down);
		portal1Down.Active = false;
		w[1].CurrentEnemy.DelegateList.Add(new EventDelegate(portal1Down, "Enable"));

		// The target is null, so ThrowPainter is called on the place itself, and then the second
		// delegate plays the painter sound.
		ScriptableTouchPlace painter = MakePlace(w[3], "Painter", false, null, "ThrowPainter");
		painter.DelegateList.Add(new EventDelegate(gameplay, "PlayPainterSound"));
		painter.Img = Make("Img", painter.gameObject).AddComponent<UISprite>();
		MakePlace(w[5], "Vase", false, null, "BreakVase");
		// A zero scale makes Program.Show print a scale for this enemy.
		w[5].CurrentEnemy.transform.localScale = Vector3.zero;
		MakePlace(w[7], "OldLady", false, null, "HitOldLady");
		Make("dog", w[7].gameObject);
		// Delegates run in list order, so the curtain's RemoveFromScene runs before window 8's
		// StartBattleWithCurrentEnemy.
		MakePlace(w[8], "Curtain", false, null, "RemoveFromScene").DelegateList.Add(new EventDelegate(w[8], "StartBattleWithCurrentEnemy"));

		// Each hazard is removed after a touch and calls a losing method on its own window.
		MakePlace(w[0], "Wire", true, w[0], "LoseWithElectricityOverlay");
		MakePlace(w[2], "Acid", true, w[2], "LoseWithAcidOverlay");
		MakePlace(w[6], "Knife", true, w[6], "LoseWithBloodOverlay");
		MakePlace(w[8], "Bomb", true, w[8], "Lose");
		MakePlace(w[6], "Torch", true, w[6], "ShowFireSprite");
		Make("FireSprite", w[6].gameObject).SetActive(false);
	}

	static Window MakeWindow(int i, WindowContainer windows, GameObject damage)
	{
		// Window i's object is named "Window" + i under Windows, and all its parts are children of
		// it.
		GameObject o = Make("Window" + i, windows.gameObject);
		Window window = o.AddComponent<Window>();
		window.Bars = Make("Bars", o).AddComponent<UIWidget>();
		window.BarLife = Make("BarLife", window.Bars.gameObject).AddComponent<UISprite>();
		window.BarTime = Make("BarTime", window.Bars.gameObject).AddComponent<UISprite>();
		GameObject finished = Make("FinishedSprite", o);
		finished.SetActive(false);
		window.FinishedSprite = finished.AddComponent<UISprite>();
		MakeSound(finished, "Finished", false);
		window.AmbientAudioSourceObject = Make("Ambient", o);
		MakeSound(window.AmbientAudioSourceObject, "Ambient" + i, true);
		// Every window refers to the one PlayerDamageWindow prefab.
		window.playerDamageWindowPrefab = damage;

		// A portal toward each neighbour in the grid.
		window.Portals = new List<Portal>();
		int column = i % WindowContainer.COLUMNS, row = i / WindowContainer.COLUMNS;
		foreach (WindowDirection direction in new[] { WindowDirection.Left, WindowDirection.Right, WindowDirection.Up, WindowDirection.Down })
		{
			// A portal is made only where a neighbour exists. Window 0 gets Right and Down, window
			// 4 gets all four, and the grid has 24 in all.
			if ((direction == WindowDirection.Left && column > 0) || (direction == WindowDirection.Right && column < 2)
				|| (direction == WindowDirection.Up && row > 0) || (direction == WindowDirection.Down && row < 2))
			{
				GameObject p = Make("Portal" + i + direction, o);
				Portal portal = p.AddComponent<Portal>();
				portal.DirectionToKickPlayer = direction;
				portal.Img1 = p.AddComponent<UISprite>();
				portal.button = Button(p, portal, "Tap");
				window.Portals.Add(portal);
			}
		}
		return window;
	}

	// A scripted place; its first delegate calls the method on target, or on the place itself.
	static ScriptableTouchPlace MakePlace(Window window, string name, bool removeAfterTouch, MonoBehaviour target, string method)
	{
		GameObject o = Make(name, window.gameObject);
		ScriptableTouchPlace place = o.AddComponent<ScriptableTouchPlace>();
		place.MyWindow = window;
		place.RemoveObjectAfterTouch = removeAfterTouch;
		// `??` tests the reference, not Unity's bool, so only an explicit null makes the place its
		// own target.
		place.DelegateList.Add(new EventDelegate(target ?? place, method));
		Button(o, place, "Tap");
		return place;
	}

	/// <summary>
	/// GameOverWindow and WinWindow share this shape: a GameOverWindowScript and a child Label.
	/// </summary>
	static GameObject MakeEndWindow(string name, GameObject parent)
	{
		GameObject o = Make(name, parent);
		o.AddComponent<GameOverWindowScript>();
		Make("Label", o).AddComponent<UILabel>();
		return o;
	}

	static Camera MakeCamera(GameObject parent)
	{
		GameObject o = Make("Camera", parent);
		// UICamera.Tap finds the first UICamera and respects its useMouse or useTouch flag, so
		// each scene that takes taps builds this camera.
		o.AddComponent<UICamera>();
		return o.AddComponent<Camera>();
	}

	static GameObject Make(string name, GameObject parent)
	{
		GameObject o = new GameObject(name);
		// Object's bool operator treats null, or a destroyed parent, as absent, which leaves the
		// new object a root.
		if (parent)
		{
			o.transform.parent = parent.transform;
		}
		return o;
	}

	static UIButton Button(GameObject o, MonoBehaviour target, string method)
	{
		UIButton button = o.AddComponent<UIButton>();
		button.onClick.Add(new EventDelegate(target, method));
		return button;
	}

	static void MakeSound(GameObject o, string clip, bool loop)
	{
		AudioSource source = o.AddComponent<AudioSource>();
		source.clip = Clip(clip);
		source.loop = loop;
	}

	// A silent second of sound.
	static AudioClip Clip(string name)
	{
		// Create divides samples by frequency, 8000 / 8000 = 1, so a non-looping source stops
		// counting as playing one second after Play.
		return AudioClip.Create(name, 8000, 1, 8000, false);
	}
}
