/*
 * Controls the main menu scene. On load it fades the menu panel in from transparent and starts
 * looping music. Each button plays a click sound, and Play sends the player through the scene
 * redirector to the Intro scene.
 */
using UnityEngine;

public class MenuController : MonoBehaviour
{
	public static MenuController Instance;

	public UIPanel MenuPanel;

	void Start()
	{
		// Instance is set in Start, so it stays null while other objects run their Awake.
		Instance = this;
		
		SoundManager.Instance.PlayMusic("MUS_MENU", true, 1f);
	}
	
	void Awake()
	{
		SoundManager.Instance.LoadSounds("Intro");

		// Alpha is set to 0 before the fade starts so that the panel does not flash fully visible
		// first.
		MenuPanel.alpha = 0;

		Helper.Instance.FadePanels(null, MenuPanel, 0.5f);
	}

	void Update()
	{
	}

	void OnDestroy()
	{
		Instance = null;
	}

	public void PlayClicked()
	{
		SoundManager.Instance.PlaySound("SND_BUTTON", false);
		SceneRedirector.LoadScene("Intro");
	}
	
	public void TrophyClicked()
	{
		SoundManager.Instance.PlaySound("SND_BUTTON", false);
	}
	
	public void HelpClicked()
	{
		SoundManager.Instance.PlaySound("SND_BUTTON", false);
	}
	
	public void LeaderboardsClicked()
	{
		SoundManager.Instance.PlaySound("SND_BUTTON", false);
	}
	
	public void CreditsClicked()
	{
		SoundManager.Instance.PlaySound("SND_BUTTON", false);
	}
}
