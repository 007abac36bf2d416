/*
 * Lays out the windows as a three-column grid and slides the whole container with iTween to bring
 * one window into view. Awake places each window, registers the static Instance and focuses the
 * centre window. Focus(index) blurs the current window, starts a move, and ignores further calls
 * until MovingFinished focuses the new window and returns the state to IDLE.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WindowContainer : MonoBehaviour {
	
	public const float GAP_HORIZONTAL = 108;
	public const float GAP_VERTICAL = 100;
	
	public const float BUBBLE_WIDTH = 856;
	public const float BUBBLE_HEIGHT = 1308;
	
	public const int COLUMNS = 3;
	
	/// <summary>
	/// The grid as the gameplay moves over it; play starts on the central panel, FINAL_WINDOW_INDEX.
	/// </summary>
	public const int FOCUS_COLUMNS = COLUMNS;
	/// <summary>
	/// Column and row 1 of the 3x3 grid hold index 4, which is FINAL_WINDOW_INDEX.
	/// </summary>
	public const int FOCUS_CENTER_COLUMN = 1;
	public const int FOCUS_CENTER_ROW = 1;
	
	public const int FINAL_WINDOW_INDEX = 4;
	
	/// <summary>
	/// Ceiling division: 9 windows give (9+2)/3 = 3 rows, and 10 give 4.
	/// </summary>
	public int RowCount { get { return ((this.WindowList.Count + WindowContainer.COLUMNS - 1) / WindowContainer.COLUMNS); } }
	
	public const float FOCUS_TIME = 0.75f;
	
	public static WindowContainer Instance;
	
	public List<Window> WindowList;
	
	/// <summary>
	/// The index of the focused window, or the target window while moving.
	/// </summary>
	private int currentWindowIndex;
	
	public enum WindowContainerState
	{
		IDLE, 
		MOVING
	}
	
	private WindowContainer.WindowContainerState state;
	/// <summary>
	/// MOVING lasts from a Focus call until MovingFinished, and blocks further Focus calls.
	/// </summary>
	public WindowContainer.WindowContainerState State { get { return this.state; } }
	
	//-----------------------------------------------------------
	
	public int CalcFinishedWindowCount() {
		int count = 0;
		for (int i = 0, l = WindowList.Count; i < l; i++) {
			// The final window is excluded; for example, five finished windows out of eight others
			// give 5.
			if (i!=WindowContainer.FINAL_WINDOW_INDEX && WindowList[i].IsFinished) {
				count ++;
			}
		}
		return count;
	}

	public bool AreAllWindowsFinished() {
		for (int i = 0, l = WindowList.Count; i < l; i++) {
			// This is true for a list that is empty or holds only the final window.
			if (i!=WindowContainer.FINAL_WINDOW_INDEX && !WindowList[i].IsFinished) {
				return false;
			}
		}
		return true;
	}
	
	//-----------------------------------------------------------
	
	private void Awake() {
		
		WindowContainer.Instance = this;
		
		for (int i = 0; i < this.WindowList.Count; i++) {
			Window currentWindow = this.WindowList[i];
			
			GameObject windowGo = currentWindow.gameObject;
			// The added 428 and 654 are half of the window's width and height, so each position is
			// the window's centre. For i = 4 (column 1, row 1): x = 216 + 856 + 428 = 1500, and y
			// = -(200 + 1308 + 654) = -2162.
			Vector3 pos = new Vector3((i % WindowContainer.COLUMNS + 1) * WindowContainer.GAP_HORIZONTAL + (i % WindowContainer.COLUMNS) * WindowContainer.BUBBLE_WIDTH + 428, 
			                          ((i / WindowContainer.COLUMNS + 1) * WindowContainer.GAP_VERTICAL + (i / WindowContainer.COLUMNS) * WindowContainer.BUBBLE_HEIGHT + 654) * -1, 0);
			windowGo.transform.localPosition = pos;
			
			// Each window is registered with iTween once, before any move.
			iTween.Init(windowGo);
		}
		
		this.currentWindowIndex = WindowContainer.FINAL_WINDOW_INDEX;
		// Focus runs directly here, without a move, so play starts on the centre window.
		this.WindowList[this.currentWindowIndex].Focus();
		
		this.state = WindowContainerState.IDLE;
	}
	
	private void OnDestroy() {
		WindowContainer.Instance = null;
	}
	
	//-----------------------------------------------------------
	
	private void Start() {
	
	}
	
	private void Update() {
	}
	
	public void Focus(int index) {
		
		if (this.state != WindowContainerState.IDLE) {
			return;
		}
		
		this.state = WindowContainerState.MOVING;
		
		// Blur
		Window currentWindow = this.WindowList[this.currentWindowIndex];
		// The old window is blurred before the move, so its fight, sound and overlay stop during
		// the slide.
		currentWindow.Blur();
		
		this.currentWindowIndex = index;
		
		GameplayController gp = GameplayController.Instance;
		int w = gp.ScreenWidth;
		int h = gp.ScreenHeight;
		
		// Center window
		float posX = 0;
		float posY = 0;
		
		// Get horizontal column - treat border cases, where the current screen is Portrait
		int col = index % WindowContainer.COLUMNS;
		
		// In portrait, the first column aligns to the left edge, and the last aligns its right
		// edge to x = 3000, the full grid width (4 * 108 + 3 * 856). Middle columns are centred.
		if (w < h) { // Portrait -> do not focus on the borders
			if (col == 0) {
				posX = 0;
			}
			else if (col == (WindowContainer.COLUMNS - 1)) {
				posX = 3000 - w;
			}
			else {
				posX = col * (WindowContainer.GAP_HORIZONTAL + WindowContainer.BUBBLE_WIDTH) + WindowContainer.GAP_HORIZONTAL + 428 - w * 0.5f;
			}
		}
		else {
			// In landscape, every column is centred. For example, column 1 with w = 1280 gives 964
			// + 108 + 428 - 640 = 860.
			posX = col * (WindowContainer.GAP_HORIZONTAL + WindowContainer.BUBBLE_WIDTH) + WindowContainer.GAP_HORIZONTAL + 428 - w * 0.5f;
		}
		
		// Sum offset
		posX += (w - 1280) * 0.5f;
		
		// --------------
		
		// Get row
		
		int rows = this.RowCount;
		
		int row = index / WindowContainer.COLUMNS;
		
		if (row == 0) {
			posY = 0;
		}
		else if (row == (rows - 1)) {
			// The last row aligns its bottom edge with the grid's full height of 4324 (4 * 100 + 3
			// * 1308). With 3 rows and h = 720, this gives 4224 + 100 - 720 = 3604.
			posY = rows * (WindowContainer.GAP_VERTICAL + WindowContainer.BUBBLE_HEIGHT) + WindowContainer.GAP_VERTICAL - h;
		}
		else {
			// Middle rows are centred. Row 1 with h = 720 gives 1408 + 754 - 360 = 1802.
			posY = row * (WindowContainer.GAP_VERTICAL + WindowContainer.BUBBLE_HEIGHT) + WindowContainer.GAP_VERTICAL + 654 - h * 0.5f;
		}
		
		// x is negated and y stays positive because windows sit at positive x and negative y.
		// MovingFinished is called by name when the 0.75 s ease ends.
		Hashtable hash = iTween.Hash( "position", new Vector3(-posX, posY, 0), "time", WindowContainer.FOCUS_TIME, "islocal", true, "oncomplete", "MovingFinished", "oncompletetarget", gameObject, "easetype", iTween.EaseType.easeInOutQuad );
		iTween.MoveTo(this.gameObject, hash);
		
		AudioSource.PlayClipAtPoint(GameplayController.Instance.TransitToOtherSquareSound, Vector3.zero);
	}
	
	public void MovingFinished() {
		// The new window gains focus only after the slide ends, so a fight's timer starts only
		// once the window is in view.
		this.WindowList[this.currentWindowIndex].Focus();
		
		this.state = WindowContainerState.IDLE;
	}
}
