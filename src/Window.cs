/*
 * One panel of the game grid, with its enemy, portals, touch places, ambient sound and fight bars.
 * WindowContainer calls Focus and Blur as the player moves. Focus starts a timed fight if the
 * enemy is visible. Update then counts the fight timer down, and the fight ends either by killing
 * the enemy, which finishes the window, or by timing out, which kicks the player away. The Lose
 * and Win paths blur the window, add overlays and a result panel as siblings, and end the game
 * through GameplayController.
 */
using UnityEngine;
using System.Collections.Generic;

public class Window : MonoBehaviour {
	
	// Tempo da luta
	public const float TIME_FIGHT = 5f;
	
	public Enemy CurrentEnemy;
	
	public List<Portal> Portals;
	
	public UIWidget Bars;
	
	public UISprite BarLife;
	public UISprite BarTime;
	
	public UISprite FinishedSprite;
	
	public GameObject AmbientAudioSourceObject;
	
	private int windowIndex;
	
	public enum WindowState
	{
		NOT_ON_FOCUS,
		IDLE,
		FIGHTING,
		LEAVING
	}
	
	private Window.WindowState state;
	/// <summary>
	/// Every transition goes through this setter. Leaving FIGHTING hides the bars and refills their
	/// scales, and entering FIGHTING shows them and restarts the 5 s timer. Assigning the current
	/// state does nothing, so the timer is never restarted mid-fight.
	/// </summary>
	private Window.WindowState State {
		get {
			return this.state;
		}
		set {
			if (value == this.state) {
				return;
			}
			
			if (this.state == WindowState.FIGHTING) {
				Bars.gameObject.SetActive(false);
				this.BarLife.gameObject.transform.localScale = Vector3.one;
				this.BarTime.gameObject.transform.localScale = Vector3.one;
			}
			
			this.state = value;
			
			if (this.state == WindowState.FIGHTING) {
				Bars.gameObject.SetActive(true);
				this.timerFighting = Window.TIME_FIGHT;
			}
			else if (this.state == Window.WindowState.LEAVING) {
				
			}
		}
	}
	
	private float timerFighting;
	
	private bool isFinished;
	public bool IsFinished { get { return this.isFinished; } }

	/// <summary>
	/// Holds the latest damage overlay, so that Blur can destroy it.
	/// </summary>
	private GameObject overlayWindow;
	
	//---------------------------------------------------------------
	
	private WindowContainer GetWindowContainer() {
		return transform.parent.gameObject.GetComponent<WindowContainer>();
	}
	
	public void FinishWindow() {
		// Mark the window finished before refreshing the door, because Door.UpdateInfo reads
		// IsFinished.
		isFinished = true;

		Door door = WindowContainer.Instance.WindowList[WindowContainer.FINAL_WINDOW_INDEX].gameObject.GetComponent<Door>();
		if (door != null) {
			door.UpdateInfo();	
		}

		if (FinishedSprite!=null) {
			FinishedSprite.gameObject.SetActive(true);
			FinishedSprite.audio.Play();
		} else {
			Debug.LogError("Window.FinishedSprite not set!");
		}
	}

	public GameObject playerDamageWindowPrefab;

	public void CreateOverlay(PlayerDamageWindowScript.OverlayType type) {
		if (playerDamageWindowPrefab) {
			Vector3 position = transform.position;
			// The overlay sits 5 units lower on z than the window, as a sibling with the same
			// scale.
			position.z-=5;
			this.overlayWindow = (GameObject)Instantiate(playerDamageWindowPrefab, position, Quaternion.identity);
			this.overlayWindow.transform.parent = transform.parent;    // as sibling
			this.overlayWindow.transform.localScale = transform.localScale;
			this.overlayWindow.GetComponent<PlayerDamageWindowScript>().SetType(type);
		} else {
			Debug.LogError("playerDamageWindowPrefab not set.");
		}
	}

	//--------------------------------------------------------------

	/**
	 * GameOverWindow and winWindows appear from same place.
	 * Let's move responsibilities in this direction.
	 **/
	public void CreateGameOverWindow(bool isWin) {
		GameplayController c = GameplayController.Instance;
		Transform windowPrefab = isWin ? c.WinWindowPrefab : c.GameOverWindowPrefab;

		if (windowPrefab) {
			Vector3 position = transform.position;
			// Lowered 7 units on z, beyond the overlay's 5.
			position.z-=7;
			GameObject newItem = ((Transform)Instantiate(windowPrefab, position, Quaternion.identity)).gameObject;
			newItem.transform.parent = transform.parent; // as sibling
			newItem.transform.localScale = transform.localScale;

			WindowContainer container = GetWindowContainer();
			newItem.GetComponent<GameOverWindowScript>().SetLabel(
					isWin,
					container.CalcFinishedWindowCount(),
					container.WindowList.Count-1,      // all minus hall window. the total number of answered questions
					GameplayController.Instance.GetElapsedGameTime());
		} else {
			Debug.LogError("gameOverWindowPrefab not set.");
		}
	}
	
	public void Lose() {
		Blur();
		CreateGameOverWindow(false);
		GameplayController.Instance.GameOver();
	}
	
	public void LoseWithBloodOverlay() {
		// Blur runs first because it destroys any stored overlay; the new overlay created after it
		// survives.
		Blur();
		CreateOverlay(PlayerDamageWindowScript.OverlayType.Blood);
		CreateGameOverWindow(false);
		GameplayController.Instance.GameOver();
	}

	public void LoseWithElectricityOverlay() {
		Blur();
		CreateOverlay(PlayerDamageWindowScript.OverlayType.Electricity);
		CreateGameOverWindow(false);
		GameplayController.Instance.GameOver();
	}

	public void LoseWithAcidOverlay() {
		GameplayController.Instance.PlayGameOverExplosionSound();
		Blur();
		CreateOverlay(PlayerDamageWindowScript.OverlayType.Acid);
		CreateGameOverWindow(false);
		GameplayController.Instance.GameOver();
	}
	
	public void Win() {
		Blur();
		CreateGameOverWindow(true);
		GameplayController.Instance.GameOver();
	}
	
	//---------------------------------------------------------------

	public void Flash() {
		GameplayController c = GameplayController.Instance;
		Transform flashHintPrefab = c.FlashHintWindowPrefab;
		
		if (flashHintPrefab) {
			Vector3 position = transform.position;
			position.z-=7;
			GameObject newItem = ((Transform)Instantiate(flashHintPrefab, position, Quaternion.identity)).gameObject;
			newItem.transform.parent = transform.parent; // as sibling
			newItem.transform.localScale = transform.localScale;
		} else {
			Debug.LogError("GameplayController.FlashHintWindowPrefab not set.");
		}
	}

	//---------------------------------------------------------------
	
	private void Awake() {
		// WindowContainer.Instance must already be assigned; IndexOf gives -1 if this window is
		// not in the list.
		this.windowIndex = WindowContainer.Instance.WindowList.IndexOf(this);
		this.Bars.gameObject.SetActive(false);
	}
	
	private void Update() {

		// Every window checks Escape, so the application quits from any panel.
		if (Input.GetKeyDown(KeyCode.Escape)) {
			Application.Quit();
			return;
		}

		if (this.State == WindowState.FIGHTING) {
			this.timerFighting -=Time.deltaTime;
			if (this.timerFighting <= 0) {
				
				// Time ran out. LEAVING stops further ticks, so the kick happens only once.
				this.State = WindowState.LEAVING;
				GameplayController.Instance.KickPlayer(CurrentEnemy.DirectionToKickPlayer);
				return;
			}
			
			// update status
			float point = (float) CurrentEnemy.CurrentLife / (float) CurrentEnemy.LifePoints;
			this.BarLife.gameObject.transform.localScale = new Vector3(point, 1, 1);
			
			point = this.timerFighting / Window.TIME_FIGHT;
			this.BarTime.gameObject.transform.localScale = new Vector3(point, 1, 1);
			
			if (CurrentEnemy.CurrentLife == 0) {
				// The enemy died this frame. Moving to IDLE hides the bars before the window is
				// marked finished.
				this.State = WindowState.IDLE;
				this.FinishWindow();
			}
		}
	}
	
	public void Focus() {
		// Only an unfocused window can take focus; repeated calls are ignored.
		if (this.State != WindowState.NOT_ON_FOCUS) {
			return;
		}
		
		this.State = WindowState.IDLE;
		
		// A hidden or dead enemy leaves the window IDLE. Hidden enemies are started later through
		// StartBattleWithCurrentEnemy.
		if (this.CurrentEnemy != null && this.CurrentEnemy.Active && ! this.CurrentEnemy.Hidden) {
			this.State = WindowState.FIGHTING;
			this.CurrentEnemy.Focus();
		}
		
		foreach (Portal p in this.Portals) {
			p.Focus();
		}
		
		this.SetScriptablesFocus();
		
		if (AmbientAudioSourceObject && AmbientAudioSourceObject.audio) {
			if (AmbientAudioSourceObject.audio.clip) {
				AmbientAudioSourceObject.audio.Play();
			}
		}
	}

	public void Blur() {
		
		// Ambient audio is stopped even when the window is already unfocused, before the early
		// return below.
		if (AmbientAudioSourceObject && AmbientAudioSourceObject.audio) {
			if (AmbientAudioSourceObject.audio.clip) {
				AmbientAudioSourceObject.audio.Stop();
			}
		}
		
		if (this.State == WindowState.NOT_ON_FOCUS) {
			return;
		}

		Transform hint = transform.FindChild("WhatWeDoLabel");
		if (hint) {
			hint.gameObject.SetActive(false);
		}
	
		// remove effects
		if (this.overlayWindow != null) {
			Destroy(this.overlayWindow);
			this.overlayWindow = null;
		}
		
		// A fight that is left, or has timed out, refills the enemy's life, so the next visit
		// starts at full health.
		if (this.State == WindowState.FIGHTING || this.State == WindowState.LEAVING) {
			this.CurrentEnemy.Reset();
			this.CurrentEnemy.Blur();
		}
		
		this.State = WindowState.NOT_ON_FOCUS;
		
		SetScriptablesBlur();

		foreach (Portal p in this.Portals) {
			p.Blur();
		}
	}

	public void StartBattleWithCurrentEnemy() {
		// Enemy.Focus skips the sound while the enemy is hidden, so the loop starts in Unhide.
		this.State = WindowState.FIGHTING;
		this.CurrentEnemy.Focus();
		this.CurrentEnemy.Unhide();
	}
	
	public void ShowFireSprite() {
		Transform t = transform.FindChild("FireSprite");
		
		if (t) {
			t.gameObject.SetActive(true);
		} else {
			Debug.LogError("Child FireSprite not found.");
		}
	}

	private void SetScriptablesFocus() {
		
		// Only direct children are scanned, so touch places nested deeper never receive Focus or
		// Blur.
		for (int i = 0, count = gameObject.transform.childCount; i < count; i++) {
			Transform child = gameObject.transform.GetChild(i);
			ScriptableTouchPlace sc = child.gameObject.GetComponent<ScriptableTouchPlace>();
			
			if (sc != null) {
				sc.Focus();
			}
		}
	}
	
	private void SetScriptablesBlur() {
		
		for (int i = 0, count = gameObject.transform.childCount; i < count; i++) {
			Transform child = gameObject.transform.GetChild(i);
			ScriptableTouchPlace sc = child.gameObject.GetComponent<ScriptableTouchPlace>();
			
			if (sc != null) {
				sc.Blur();
			}
		}
	}
}
