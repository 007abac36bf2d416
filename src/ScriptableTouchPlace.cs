/*
 * Scripted touch target inside a window. A tap runs its delegate list, which may call one of the
 * animation helpers here. Each helper uses iTween and, on completion, starts the window's fight.
 * iTween's oncomplete names methods by string, so renaming them breaks the callbacks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ScriptableTouchPlace : MonoBehaviour {
	
	public UISprite Img;
	
	public bool RemoveObjectAfterTouch = true;
	
	public Window MyWindow;
	
	public List<EventDelegate> DelegateList = new List<EventDelegate>();
	
	private bool IsFocus;
	
	//-------------------------------------------------------------------------
	
	private void Start() {
	}
	
	private void Update() {
		
	}
	
	public void Focus() {
		IsFocus = true;
	}
	
	public void Blur() {
		IsFocus = false;
	}
	
	public void Tap() {
		// Taps count only while the owning window has focus, set by Window.SetScriptablesFocus and
		// SetScriptablesBlur.
		if (! IsFocus) {
			return;
		}
		
		EventDelegate.Execute(DelegateList);
		
		if (RemoveObjectAfterTouch) {
			Destroy(this.gameObject);
		}
	}
	
	public void ThrowPainter() {
		// Rotates the image a quarter-turn over 0.3 s, then calls ThrowPainterEnded to start the
		// fight.
		Hashtable hash = iTween.Hash( "rotation", new Vector3(0, 0, -90), "time", 0.3f, "oncomplete", "ThrowPainterEnded", "oncompletetarget", this.gameObject);
		iTween.RotateTo(Img.gameObject, hash);
	}
	
	public void ThrowPainterEnded() {
		MyWindow.StartBattleWithCurrentEnemy();
	}
	
	public void RemoveFromScene() {
		this.gameObject.SetActive(false);
	}
	
	public void BreakVase() {
				
		Vector3 position = this.gameObject.transform.localPosition;
		// The vase drops in local space to a fixed y over 0.6 s at constant speed, then calls
		// ShowSniper.
		position.y = -568.3f;
		
		Hashtable hash = iTween.Hash(
			"position", position,
			"time", 0.6f,
			"oncomplete", "ShowSniper",
			"oncompletetarget", gameObject,
			"easetype", iTween.EaseType.linear,
			"islocal", true
		);
		
		iTween.MoveTo(this.gameObject, hash);
	}
	
	public void ShowSniper() {
		this.gameObject.transform.localEulerAngles = new Vector3(0, 0, -90);
		Enemy enemy = this.MyWindow.CurrentEnemy;
		// The enemy is activated and grown to full scale over 2 s, but its Hidden flag stays set
		// until StartBattleWithCurrentEnemy calls Unhide.
		enemy.gameObject.SetActive(true);

		Hashtable hash = iTween.Hash("scale", Vector3.one, "time", 2.0f, "oncomplete", "ShowSniperFinished", "oncompletetarget", this.gameObject, "easetype", iTween.EaseType.easeInCubic, "islocal", true);
		iTween.ScaleTo(enemy.gameObject, hash);
	}
	
	private void ShowSniperFinished() {
		MyWindow.StartBattleWithCurrentEnemy();
	}
	
	public void HitOldLady() {
	
		Vector3 rotateVector = new Vector3(0, 0, -90);
	
		Hashtable hash = iTween.Hash(
			"rotation", rotateVector,
			"time", 0.4f,
			"oncomplete", "HitLadyFinished",
			"oncompletetarget", gameObject,
			"islocal", true
		);
		
		iTween.RotateTo(this.gameObject, hash);
	}

	private void HitLadyFinished() {
		
		// This requires the owning window to have a child named dog; it is hidden once the
		// rotation finishes and before the fight starts.
		this.MyWindow.transform.FindChild("dog").gameObject.SetActive(false);

		MyWindow.StartBattleWithCurrentEnemy();
	}
}
