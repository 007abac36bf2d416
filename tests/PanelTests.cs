/*
 * Plays the Game scene, loaded by the constructor into a freshly reset world, and checks the grid
 * of panels: panning by edge clicks, portals, timed fights, scripted reveals, the final lock,
 * traps, hints and keys. Time moves only through Click, Tap, Player.Frame and Player.Run, in 1/30
 * s frames. Panels are indexed 0 to 8 in the container's list, the centre, 4, being in view at the
 * start.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PanelTests : World
{
	public PanelTests()
	{
		Load("Game");
	}

	static Vector3 GridPosition { get { return WindowContainer.Instance.transform.localPosition; } }

	[Fact]
	public void GameStartsWithTheGridLaidOutAndTheCentreInView()
	{
		Assert.Equal(new Vector3(2464, -2162, 0), Panel(5).transform.localPosition);
		Assert.Equal(new Vector3(536, -754, 0), Panel(0).transform.localPosition);
		// Reset sets a 1280 x 1536 screen, so the scene logs that size and the background is 1280
		// wide.
		Assert.Contains("Screen: 1280 x 1536", Log.ToString());
		// Only the panel in view has its portals enabled.
		Assert.True(InView(4));
		Assert.False(InView(3));
		Assert.True(Panel(4).Portals.All(p => p.button.isEnabled));
		Assert.DoesNotContain(Panel(3).Portals, p => p.button.isEnabled);
		Assert.Equal(1280, Player.Find("Background").GetComponent<UITexture>().width);
	}

	[Fact]
	public void AClickOnANeighbourPansThereAndOtherClicksDoNothing()
	{
		// Neither a click 150 px from the left edge nor one 56 px below the top pans.
		Click(150, 768);
		Click(640, 1480);
		Player.Run(1);
		Assert.True(InView(4));
		// A click 50 px from the left edge starts the pan to panel 3 in that frame: the container
		// is moving, the transit sound plays and the centre's ambient sound stops.
		Click(50, 768);
		Assert.Equal(WindowContainer.WindowContainerState.MOVING, WindowContainer.Instance.State);
		Assert.Contains("sound: Transit", Log.ToString());
		Assert.False(InView(4));
		// A right-edge click during the pan is ignored: 0.75 s later the grid rests at panel 3.
		Click(1230, 768);
		Player.Run(0.75f);
		Assert.Equal(new Vector3(0, 1394, 0), GridPosition);
		Assert.True(InView(3));

		Click(640, 768);
		// While paused, the right-edge click does nothing; after Resume the same click pans back
		// to 4.
		Tap("Pause");
		Click(1100, 768);
		Player.Run(1);
		Assert.True(InView(3));
		Tap("Resume");
		Click(1100, 768);
		Player.Run(1);
		Assert.True(InView(4));

		// After Game is reloaded on a 2560 px screen, a click 260 px from the right edge leaves
		// panel 3 in view.
		Screen.width = 2560;
		Load("Game");
		Tap("Portal4Left");
		Player.Run(1);
		Click(2300, 768);
		Player.Run(1);
		Assert.True(InView(3));
	}

	[Fact]
	public void PortalsMoveOnlyFromThePanelInViewAndTheLockedOneOpensWhenItsEnemyDies()
	{
		// Portal3Right is on a panel not in view, so only Portal4Up moves; panel 1's way down
		// stays shut while its enemy lives.
		Tap("Portal3Right");
		Tap("Portal4Up");
		Player.Run(1);
		Assert.True(InView(1));
		Tap("Portal1Down");
		Player.Run(1);
		Assert.True(InView(1));

		Panel(1).CurrentEnemy.ReceiveDamage(100);
		Tap("Portal1Down");
		Player.Run(1);
		Assert.True(InView(4));
	}

	[Fact]
	public void TwentyTapsKillTheEnemyInTimeAndFinishThePanel()
	{
		Tap("Portal4Up");
		Player.Run(1);
		Window window = Panel(1);
		Enemy enemy = window.CurrentEnemy;
		Assert.True(window.Bars.gameObject.activeSelf);
		// Each tap takes 5 of the enemy's 100 life and shows a floating 5 that is gone within 0.6
		// s, 18 frames.
		Tap("Enemy1");
		Assert.Equal(95, enemy.CurrentLife);
		Assert.True(enemy.GetComponent<Animation>().isPlaying);
		Assert.Equal("5", Player.Find("Number(Clone)").GetComponent<UILabel>().text);
		Player.Run(0.6f);
		Assert.Null(Player.Find("Number(Clone)"));

		// 19 more taps make 20 x 5 = 100: the enemy dies, panel 1 is finished, and the centre's
		// door checks slot 1 and drops its lock.
		for (int i = 0; i < 19; i++)
		{
			Tap("Enemy1");
		}
		Assert.False(enemy.gameObject.activeSelf);
		Assert.NotNull(window.transform.FindChild("EnemyDeath(Clone)"));
		Assert.True(window.IsFinished);
		Assert.True(window.FinishedSprite.gameObject.activeSelf);
		Assert.False(window.Bars.gameObject.activeSelf);
		Door door = Panel(4).GetComponent<Door>();
		Assert.True(door.Checks[1].gameObject.activeSelf);
		Assert.False(door.Locks[1].gameObject.activeSelf);
	}

	[Fact]
	public void RunningOutOfTimeKicksThePlayerAndRestoresTheEnemy()
	{
		Tap("Portal4Up");
		Player.Run(1);
		// Between 4.5 s and 5 s after the fight starts, time runs out: the pan back begins and the
		// enemy returns to 100 with the panel unfinished.
		Tap("Enemy1");
		Player.Run(4.5f);
		Assert.True(InView(1));
		Assert.Equal(95, Panel(1).CurrentEnemy.CurrentLife);
		Player.Run(0.5f);
		Assert.Equal(WindowContainer.WindowContainerState.MOVING, WindowContainer.Instance.State);
		Assert.Equal(100, Panel(1).CurrentEnemy.CurrentLife);
		Assert.False(Panel(1).IsFinished);
		Player.Run(1);
		Assert.True(InView(4));
	}

	[Fact]
	public void ScriptedPlacesRevealTheirEnemyAndStartTheFight()
	{
		Tap("Portal4Left");
		Player.Run(1);
		// On panel 3 the painter turns its first child to -90 degrees about z within 0.4 s and
		// brings out the enemy with its bars.
		Tap("Painter");
		Assert.Contains("sound: Painter", Log.ToString());
		Player.Run(0.4f);
		Assert.Equal(new Vector3(0, 0, -90), Player.Find("Painter").transform.GetChild(0).localEulerAngles);
		Assert.True(Panel(3).CurrentEnemy.gameObject.activeSelf);
		Assert.True(Panel(3).Bars.gameObject.activeSelf);

		// From 3 down to 6, then right to 7, where the old lady turns, the dog goes and the fight
		// begins.
		foreach (string portal in new[] { "Portal3Down", "Portal6Right" })
		{
			Tap(portal);
			Player.Run(1);
		}
		Tap("OldLady");
		Player.Run(0.5f);
		Assert.Equal(new Vector3(0, 0, -90), Player.Find("OldLady").transform.localEulerAngles);
		Assert.Null(Player.Find("dog"));
		Assert.True(Panel(7).Bars.gameObject.activeSelf);

		Tap("Portal7Right");
		Player.Run(1);
		// The curtain on panel 8 goes in the tap's own frame and unhides the enemy.
		Tap("Curtain");
		Assert.Null(Player.Find("Curtain"));
		Assert.False(Panel(8).CurrentEnemy.Hidden);
		Assert.True(Panel(8).Bars.gameObject.activeSelf);

		Tap("Portal8Up");
		Player.Run(1);
		Enemy sniper = Panel(5).CurrentEnemy;
		// On panel 5 the vase lands exactly at y = -568.3 within 0.7 s; the sniper grows from
		// under a fifth of its size, and the bars wait until it is full size.
		Tap("Vase");
		Player.Run(0.7f);
		Assert.Equal(-568.3f, Player.Find("Vase").transform.localPosition.y);
		Assert.True(sniper.gameObject.activeSelf);
		Assert.InRange(sniper.transform.localScale.x, 0f, 0.2f);
		Assert.False(Panel(5).Bars.gameObject.activeSelf);
		Player.Run(2);
		Assert.Equal(Vector3.one, sniper.transform.localScale);
		Assert.True(Panel(5).Bars.gameObject.activeSelf);
	}

	[Fact]
	public void TheFinalLockAppearsWithAllEightPanelsAndWins()
	{
		GameObject finalLock = Panel(4).GetComponent<Door>().FinalLock.gameObject;
		// Seven finished panels, all but the centre and panel 8, keep the lock hidden; the eighth
		// shows it.
		foreach (int i in new[] { 0, 1, 2, 3, 5, 6, 7 })
		{
			Panel(i).FinishWindow();
		}
		Assert.False(finalLock.activeSelf);
		Panel(8).FinishWindow();
		Assert.True(finalLock.activeSelf);

		// The label gives 100% and the 2 s played; a click restarts Game, so the log names that
		// scene twice, the first from the constructor.
		Player.Run(2);
		Tap("FinalLock");
		Assert.Equal(GameplayController.GameplayState.GAME_OVER, GameplayController.Instance.State);
		UILabel label = Player.Find("Label").GetComponent<UILabel>();
		Assert.Equal("Complete 100%\nTime: 00:02", label.text);
		Player.Run(1);
		Assert.Equal(1f, label.alpha);
		Click(640, 768);
		Player.Frame();
		Assert.Equal(2, Log.ToString().Split("scene: Game").Length - 1);
		Assert.Equal(GameplayController.GameplayState.PLAYING, GameplayController.Instance.State);
	}

	[Fact]
	public void TrapsEndTheGameWithTheirOverlayAndTheScore()
	{
		(int x, int y, string trap, string overlay)[] traps = { (50, 1530, "Wire", "Electricity"), (1230, 1530, "Acid", "Acid"), (50, 5, "Knife", "Blood"), (1230, 5, "Bomb", null) };
		// Each round reloads Game, finishes panel 1, pans to a corner and taps its trap; every
		// trap but the bomb shows one matching border and sound, fading away within 0.6 s.
		foreach (var t in traps)
		{
			Load("Game");
			Panel(1).FinishWindow();
			Click(t.x, t.y);
			Player.Run(1);
			Tap(t.trap);
			GameObject overlay = Player.Find("PlayerDamageWindow(Clone)");
			Assert.Equal(t.overlay == null, overlay == null);
			if (overlay)
			{
				Assert.Equal(new[] { t.overlay + "Border" }, new[] { "BloodBorder", "ElectricityBorder", "AcidBorder" }.Where(name => Player.Find(name)));
				Assert.True(Player.Find(t.overlay + "Sound").audio.isPlaying);
				Player.Run(0.2f);
				Assert.InRange(overlay.GetComponent<UIWidget>().alpha, 0.5f, 1f);
				Player.Run(0.4f);
				Assert.False(overlay);
			}
			// One of eight panels finished gives 1/8, and the trap itself is gone.
			Assert.Equal("Complete 1/8\nTime: 00:01", Player.Find("Label").GetComponent<UILabel>().text);
			Assert.Null(Player.Find(t.trap));
		}
		Assert.Contains("sound: Explosion\nsound: Acid", Log.ToString());

		// Without the overlay prefab the loss still happens with an error logged, and a click
		// restarts.
		Panel(8).playerDamageWindowPrefab = null;
		Panel(8).LoseWithBloodOverlay();
		Assert.Contains("Error: playerDamageWindowPrefab not set.", Log.ToString());
		Click(640, 768);
		Player.Frame();
		Assert.Equal(GameplayController.GameplayState.PLAYING, GameplayController.Instance.State);
	}

	[Fact]
	public void HintTorchAndLeavingTheCentreShowTheirEffects()
	{
		Tap("Hint");
		Assert.NotNull(Player.Find("FlashHint(Clone)"));
		Assert.NotNull(Player.Find("WhatWeDoLabel"));
		// An edge click removes the hint label at once, before the pan ends.
		Click(50, 768);
		Assert.Null(Player.Find("WhatWeDoLabel"));
		Player.Run(1);
		Assert.False(InView(4));
		Assert.True(InView(3));

		Tap("Portal3Down");
		Player.Run(1);
		Tap("Torch");
		Assert.NotNull(Player.Find("FireSprite"));

		// A missing flash prefab and a panel with no FireSprite child each log an error.
		GameplayController.Instance.FlashHintWindowPrefab = null;
		Panel(6).Flash();
		Panel(0).ShowFireSprite();
		Assert.Contains("Error: GameplayController.FlashHintWindowPrefab not set.", Log.ToString());
		Assert.Contains("Error: Child FireSprite not found.", Log.ToString());
	}

	[Fact]
	public void KeyXFinishesThePanelInViewAndEscapeQuits()
	{
		Click(50, 768);
		Player.Run(1);
		// X finishes only the panel in view, here 3; Escape sets HasQuit on the next frame.
		Player.Key(KeyCode.X);
		Player.Frame();
		Assert.True(Panel(3).IsFinished);
		Assert.True(Panel(3).FinishedSprite.gameObject.activeSelf);
		Assert.False(Panel(4).IsFinished);
		Assert.False(Player.HasQuit);
		Player.Key(KeyCode.Escape);
		Player.Frame();
		Assert.True(Player.HasQuit);
	}
}
