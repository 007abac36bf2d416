/*
 * A tappable exit that moves the player to a neighbouring window. Its button is enabled only while
 * the owning window has focus and the portal is active.
 */
using UnityEngine;

public class Portal : MonoBehaviour {
	
	public bool Active = true;
	
	public WindowDirection DirectionToKickPlayer = WindowDirection.Right;
	
	public UISprite Img1;
	
	public UIButton button;
	
	private bool IsFocus;
	
	//-------------------------------------------------------------------------
	
	private void Awake() {
		// IsFocus is still false here, so the button always starts disabled.
		this.button.isEnabled = this.IsFocus && this.Active;
	}
	
	private void Update(){
	}

	public void Enable() {
		this.button.isEnabled = true;
		this.Active = true;
	}
	
	public void Tap() {
		if (IsFocus) {		
			// Tap works only while focused. GameplayController performs the actual move.
			GameplayController.Instance.MoveTo(DirectionToKickPlayer);
		}
	}
	
	public void Focus() {
		IsFocus = true;
		if (this.button != null && Active)
			this.button.isEnabled = true;
	}
	
	public void Blur() {
		IsFocus = false;
		this.button.isEnabled = false;
	}
	
}
