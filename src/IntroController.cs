/*
 * Intro screen controller. On Android or iPhone, any touch that begins in a frame loads the scene
 * named Game. On other platforms, a left mouse press does the same.
 */
using UnityEngine;

public class IntroController : MonoBehaviour {
	
	public IntroController() {

	}

	private void Start() {
	}
	
	private void Update() {
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
			HandleTouches();
		}
		else {
			HandleClicks();
		}
	}
	
	private void HandleTouches() {
		Vector2 touchPosition;
		
		if (Input.touches.Length > 0) {
			foreach (Touch touch in Input.touches) {
				if (touch.phase == TouchPhase.Began) {	
						touchPosition = new Vector2(touch.position.x, touch.position.y);
						
						ProcessInput(touchPosition);
				}
			}
		}
	}
	
	private void HandleClicks() {
		Vector2 clickPosition;
		
		if (Input.GetMouseButtonDown(0)) {
			clickPosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
			
			ProcessInput(clickPosition);
		}
	}
	
	/// <summary>
	/// The position is passed in, but the scene load does not depend on it.
	/// </summary>
	private void ProcessInput(Vector2 position) {
		
		Application.LoadLevel("Game");
	}
}
