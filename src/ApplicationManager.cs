/*
 * Holds app-wide startup settings behind a singleton, and sets them once, on Awake or on the first
 * call to Init. It turns off multi-touch, chooses HD or SD asset quality from the screen height,
 * and sets the localization language from the system language.
 */
using UnityEngine;
using System;

public class ApplicationManager : Singleton<ApplicationManager>
{	
	bool qualitySetup = false;
	bool initialized = false;

	protected ApplicationManager()
	{
		QualityHD = false;
		qualitySetup = false;
	}

	public bool QualityHD
	{
		get;
		private set;
	}
	
	void Awake()
	{
		Init();
	}
	
	public void Init()
	{
		// The initialized flag makes repeat calls do nothing, so both Awake and outside callers
		// can call Init.
		if (!initialized)
		{
			initialized = true;

			Input.multiTouchEnabled = false;
			SetupAssetsQuality();

			UpdateLanguage();
		}
	}
	
	public void SetupAssetsQuality()
	{
		if (!qualitySetup)
		{
			// With the threshold of 1024 in Globals, a 1536-pixel-high screen selects HD and a
			// 1024-pixel-high screen stays SD, because the comparison is strict.
			QualityHD = (Screen.height > Globals.MAX_SCREEN_HEIGHT_FOR_SD_ASSETS);
			
			qualitySetup = true;
		}
	}
	
	public void UpdateLanguage()
	{
		switch (Application.systemLanguage.ToString().ToUpper())
		{
		case "ENGLISH":
			Localization.instance.currentLanguage = "English";
			break;
		case "PORTUGUESE":
			Localization.instance.currentLanguage = "Portuguese";
			break;
		case "SPANISH":
			Localization.instance.currentLanguage = "Spanish";
			break;
		// Any system language other than the three listed falls back to English.
		default:
			Localization.instance.currentLanguage = "English";
			break;
		}
	}
}
