/*
 * Provides a lazily created component on the main camera that runs delayed callbacks and panel
 * cross-fades as coroutines. During a fade, UI input is turned off and then turned back on at the
 * end.
 */
using UnityEngine;
using System.Collections;
using System;

public class Helper : MonoBehaviour
{
	static private Helper _instance;

	static public Helper Instance
	{
		get
		{
			// The first access attaches the component to the main camera, and its coroutines then
			// run on that camera's object.
			if (_instance == null)
			{
				_instance = Camera.main.gameObject.AddComponent<Helper>();
			}

			return _instance;
		}
	}

	public void Delay(float seconds, Action callback)
	{
		StartCoroutine(DelayEnumerator(seconds, callback));
	}

	IEnumerator DelayEnumerator(float seconds, Action callback)
	{
		yield return new WaitForSeconds(seconds);
		
		callback();
	}
	
	public void FadePanels(UIPanel fromPanel, UIPanel toPanel, float seconds,
		Action midAnimationEvent = null, Action endAnimationEvent = null)
	{
		StartCoroutine(FadePanelsEnumerator(fromPanel, toPanel, seconds, midAnimationEvent, endAnimationEvent));
	}
	
	/// <summary>
	/// Order of steps: block input, fade out fromPanel, run midFadeEvent, wait 0.3s, fade in
	/// toPanel, run endFadeEvent, then restore input. The 0.3s wait happens even when both panels
	/// are null.
	/// </summary>
	IEnumerator FadePanelsEnumerator(UIPanel fromPanel, UIPanel toPanel, float seconds, Action midFadeEvent, Action endFadeEvent)
	{
		EnableTouch(false);
		
		float countTime = 0.0f;
		
		if (fromPanel != null)
		{
			while (countTime < seconds)
			{
				yield return true;
				countTime += Time.deltaTime;
				// Alpha falls in a straight line. With seconds=0.5 and countTime=0.25 it is 0.5.
				// The loop then snaps alpha to exactly 0, because the last frame can pass the end.
				fromPanel.alpha = 1.0f - countTime / seconds;
			}
			
			fromPanel.alpha = 0.0f;
		}
		
		if (midFadeEvent != null)
		{
			midFadeEvent();
		}
		
		yield return new WaitForSeconds(0.3f);
		
		countTime = 0.0f;
		
		if (toPanel != null)
		{
			while (countTime < seconds)
			{
				yield return true;
				countTime += Time.deltaTime;
				toPanel.alpha = countTime / seconds;
			}
			
			toPanel.alpha = 1.0f;
		}
		
		if (endFadeEvent != null)
		{
			endFadeEvent();
		}
		
		EnableTouch(true);
	}

	public void EnableTouch(bool enabled)
	{
		// Looks up the first UICamera in the scene each call and sets its mouse and touch input
		// together.
		UICamera uicamera = FindObjectOfType(typeof(UICamera)) as UICamera;
		uicamera.useMouse = uicamera.useTouch = enabled;
	}
}
