/*
 * Loads each scene of the example and checks how it moves on: the boot's setup and language, the
 * menu's delayed fade and music, the intro's click, and scene changes that pass through Blank or
 * wait for a delay, plus the panel cross-fade helper.
 */
using System.Globalization;
using UnityEngine;
using Xunit;

public class SceneTests : World
{
	[Fact]
	public void BootSetsUpTheAppAndGoesToTheMenuWithItsSounds()
	{
		// The UI culture picks the language: invariant gives English, pt-BR Portuguese and es-ES
		// Spanish; the invariant culture is put back at the end.
		CultureInfo.CurrentUICulture = CultureInfo.InvariantCulture;
		Load("Blank");
		Assert.False(Input.multiTouchEnabled);
		Assert.True(ApplicationManager.Instance.QualityHD);
		Assert.Equal("English", Localization.instance.currentLanguage);
		Assert.Equal("Intro", SoundManager.Instance.LoadedSceneName);
		// The boot's target, set to Menu by the World constructor, is loaded on the next frame.
		Player.Frame();
		Assert.Equal("Menu", Application.loadedLevelName);

		CultureInfo.CurrentUICulture = new CultureInfo("pt-BR");
		ApplicationManager.Instance.UpdateLanguage();
		Assert.Equal("Portuguese", Localization.instance.currentLanguage);
		CultureInfo.CurrentUICulture = new CultureInfo("es-ES");
		ApplicationManager.Instance.UpdateLanguage();
		Assert.Equal("Spanish", Localization.instance.currentLanguage);
		CultureInfo.CurrentUICulture = CultureInfo.InvariantCulture;
	}

	[Fact]
	public void MenuFadesInIgnoringTapsAndRaisesItsMusic()
	{
		Load("Menu");
		UIPanel panel = MenuController.Instance.MenuPanel;
		Assert.Equal(0f, panel.alpha);
		Assert.True(SoundManager.Instance.IsPlaying("MUS_MENU"));
		// The panel stays at alpha 0 and ignores taps for at least 0.2 s; at 0.5 s it is partly
		// faded in and still ignores them, and by 1 s panel and music are at 1.
		Player.Run(0.2f);
		Tap("Help");
		Assert.Equal(0f, panel.alpha);

		Player.Run(0.3f);
		Tap("Help");
		Assert.DoesNotContain("sound: Button", Log.ToString());
		Assert.InRange(panel.alpha, 0.1f, 0.9f);
		Assert.InRange(SoundManager.Instance.GetComponent<AudioSource>().volume, 0.4f, 0.9f);
		Player.Run(0.5f);
		Assert.Equal(1f, panel.alpha);
		Assert.Equal(1f, SoundManager.Instance.GetComponent<AudioSource>().volume);
		Tap("Help");
		Assert.Contains("sound: Button", Log.ToString());
	}

	[Fact]
	public void MenuButtonsClickAndPlayGoesThroughBlankToTheIntro()
	{
		Load("Menu");
		Player.Run(1);
		foreach (string button in new[] { "Trophy", "Help", "Leaderboards", "Credits", "Play" })
		{
			Tap(button);
		}
		// Five taps give six pieces of the log, so five button sounds; Play then reaches Intro
		// through Blank within 0.1 s.
		Assert.Equal(6, Log.ToString().Split("sound: Button").Length);
		Player.Run(0.1f);
		Assert.EndsWith("sound: Button\nscene: Blank\nscene: Intro\n", Log.ToString());
	}

	[Fact]
	public void IntroGoesToTheGameOnAClickOrATouch()
	{
		Load("Intro");
		Player.Run(1);
		Assert.Equal("Intro", Application.loadedLevelName);
		Click(5, 5);
		Player.Frame();
		Assert.Equal("Game", Application.loadedLevelName);

		// On Android the click stands for a touch and leads to Game the same way.
		Application.platform = RuntimePlatform.Android;
		Load("Intro");
		Click(5, 5);
		Player.Frame();
		Assert.Equal("Game", Application.loadedLevelName);
	}

	[Fact]
	public void ScenesChangeThroughBlankAndAfterTheirDelay()
	{
		Load("Intro");
		SceneRedirector.LoadScene("Menu");
		Player.Run(0.1f);
		Assert.Contains("scene: Blank\nscene: Menu\n", Log.ToString());
		// Going to Menu keeps the sounds loaded for Intro.
		Assert.Equal("Intro", SoundManager.Instance.LoadedSceneName);

		// The one-second delay holds at 0.9 s and is over by 1.1 s.
		SceneRedirector.LoadSceneDelayed(1, "Intro");
		Player.Run(0.9f);
		Assert.Equal("Menu", Application.loadedLevelName);
		Player.Run(0.2f);
		Assert.Equal("Intro", Application.loadedLevelName);

		UIPanel from = new GameObject("From").AddComponent<UIPanel>(), to = new GameObject("To").AddComponent<UIPanel>();
		UICamera camera = (UICamera)Object.FindObjectOfType(typeof(UICamera));
		string events = "";
		// The middle callback runs with from at 0 and to at its first alpha, 1; the end callback
		// runs later, and the camera ignores the mouse until then.
		Helper.Instance.FadePanels(from, to, 0.5f, () => events += "mid " + to.alpha, () => events += ", end");
		Assert.False(camera.useMouse);
		Player.Run(0.6f);
		Assert.Equal(0f, from.alpha);
		Assert.Equal("mid 1", events);
		Player.Run(0.9f);
		Assert.Equal(1f, to.alpha);
		Assert.Equal("mid 1, end", events);
		Assert.True(camera.useMouse);
	}
}
