using UnityEngine;
using System;

public class SceneRedirector : MonoBehaviour
{
	static private string SceneToLoad = "Menu";

	/// <summary>
	/// Only "Gameplay" gets the "Game" sound set; every other scene, including the default "Menu",
	/// gets "Intro".
	/// </summary>
	void Start()
	{
		{
			// no strictly necessary. Just to be sure that the singerton is loaded when we are redirect
			ApplicationManager appManager = ApplicationManager.Instance;
		}

		// load sounds
		if (SceneToLoad == "Gameplay")
		{
			SoundManager.Instance.LoadSounds("Game");
		}
		else
		{
			SoundManager.Instance.LoadSounds("Intro");
		}

		Application.LoadLevel(SceneToLoad);
	}
	
	/// <summary>
	/// The target name is kept in a static field so it survives the load of "Blank", whose
	/// redirector then reads it in Start.
	/// </summary>
	static public void LoadScene(string sceneName)
	{
		SceneToLoad = sceneName;
		// Collect before unloading so objects that were only kept alive by garbage still count as
		// unreferenced.
		GC.Collect();
		GC.WaitForPendingFinalizers();
		Resources.UnloadUnusedAssets();
		Application.LoadLevel("Blank");
	}
	
	static public void LoadSceneDelayed(float seconds, string sceneName)
	{
		Helper.Instance.Delay(seconds, () => {
			LoadScene(sceneName);
		});
	}
}
