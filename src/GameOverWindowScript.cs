/*
 * Fades in a game-over or win panel and writes its result text. Window.CreateGameOverWindow calls
 * SetLabel, and Start then resets the first child's alpha to zero. Update raises the alpha
 * linearly over DURATION seconds.
 */
using UnityEngine;

public class GameOverWindowScript : MonoBehaviour{

	private UIWidget uiWidget;
	private float startTime;
	public float DURATION = 1.0f;
	
	public GameOverWindowScript() {
	}

	public void SetLabel(bool isWin, int finishedWindowCount, int windowCount, float elapsedGameTime) {
		Transform t = transform.FindChild("Label");
		if (t) {
			UILabel lbl = t.gameObject.GetComponent<UILabel>();
			if (lbl) {
				// The time is truncated to whole seconds and then split. For example, 125.7
				// becomes 125, which shows as 02:05.
				int iTime = (int)elapsedGameTime;
				int minutes = iTime/60;
				int seconds = iTime%60;

				if (isWin) {
					lbl.text = string.Format("Complete 100%\nTime: {0:00}:{1:00}", minutes, seconds);
				} else {
					lbl.text = string.Format("Complete {0}/{1}\nTime: {2:00}:{3:00}", 
						                         finishedWindowCount,
						                         windowCount,
						                         minutes, seconds);
				}
				return;
			}
		}
		Debug.LogError("GameOverWindow child Label not found.");
	}

	private void UpdateAlpha() {
		float fltElapsedTime = Time.time-startTime;
		// Once alpha reaches 1, it stops being written. At DURATION 1 and 0.5 s elapsed, alpha is
		// 0.5.
		if (uiWidget.alpha<1f) {
			uiWidget.alpha = Mathf.Clamp01(fltElapsedTime/DURATION);
		}
	}

	private void Awake(){
	}
	
	private void Start() {
		startTime = Time.time;
		uiWidget = transform.GetChild(0).GetComponent<UIWidget>();
		uiWidget.alpha=0f;
		UpdateAlpha();
	}
	
	private void Update() {
		UpdateAlpha();
	}
}
