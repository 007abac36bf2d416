/*
 * Shows, on the final window, which of the other windows are finished, and unlocks the final touch
 * place only when all eight are. Check marks start hidden, and Window.FinishWindow calls
 * UpdateInfo to refresh them.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.Collections.Generic;

public class Door : MonoBehaviour {
	
	public List<UISprite> Locks;
	public List<UISprite> Checks;
	
	public ScriptableTouchPlace FinalLock;
	
	//-------------------------------------------------------------------------
	
	private void Start() {
		
		foreach (UISprite s in Checks) {
			s.gameObject.SetActive(false);
		}
	}
	
	public void UpdateInfo() {
		
		int count = 0;
		
		// Locks and Checks are indexed by window index, so each needs at least nine entries; the
		// slot at FINAL_WINDOW_INDEX is skipped.
		for (int i = 0; i < 9; i++) {
			if (i == WindowContainer.FINAL_WINDOW_INDEX) {
				continue;
			}
			Window window = WindowContainer.Instance.WindowList[i];
		
			Locks[i].gameObject.SetActive(! window.IsFinished);
			Checks[i].gameObject.SetActive(window.IsFinished);

			if (window.IsFinished) {
				count ++;	
			}
		}

		// With index 4 skipped, indices 0 to 8 leave eight windows, so the lock appears only when
		// every one of them is finished.
		FinalLock.gameObject.SetActive(count == 8);
	}
}
