/*
 * Drives the gameplay scene. It turns taps or clicks into GUI-space points, maps each point to a
 * window cell in a fixed-column grid, and moves focus only to an adjacent cell. FocusWindowIndex
 * and PreviousWindowIndex hold the grid position as row * FOCUS_COLUMNS + column. MoveTo and
 * KickPlayer change that position directly without the adjacency check. Once the state is
 * GAME_OVER, any input reloads the current scene.
 */
using UnityEngine;
using System;

public class GameplayController : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it only points at the live scene instance.
	/// </summary>
	public static GameplayController Instance;

	public enum GameplayState
	{
		IDLE = 0,
		PLAYING = 1,
		GAME_OVER = 2,
	}

	public GameObject PrefabNumber;

	public Camera GUICamera;
	public UIPanel RootPanel;
	public UIPanel GameplayPanel;
	public WindowContainer Windows;

	public AudioClip RefuseEntranceSound;
	public AudioClip TransitToOtherSquareSound;
	public AudioClip SomethingFeltOrWasHitSound;
	public AudioClip GameOverExplosionSound;
	public AudioClip PainterSound;

	public Transform GameOverWindowPrefab;
	public Transform WinWindowPrefab;
	public Transform FlashHintWindowPrefab;

	// Private Fields:
	private int screenWidth = 0;
	private int screenHeight = 0;
	
	private GameplayState state;
	
	/// <summary>
	/// Both indices start at the centre cell of the focus grid.
	/// </summary>
	private int FocusWindowIndex = WindowContainer.FOCUS_CENTER_COLUMN + WindowContainer.FOCUS_CENTER_ROW * WindowContainer.FOCUS_COLUMNS;
	private int PreviousWindowIndex = WindowContainer.FOCUS_CENTER_COLUMN + WindowContainer.FOCUS_CENTER_ROW * WindowContainer.FOCUS_COLUMNS;

	private int playerPower = 5;

	private bool isPaused;

	private float gameStartTime;

	// Prorperties:
	public int ScreenWidth { get { return screenWidth; } }
	public int ScreenHeight { get { return screenHeight; } }
	public GameplayState State { get { return state; } }

	public int PlayerPower { get { return playerPower; } }

	public float GetElapsedGameTime()
	{
		// Seconds since Start ran, not since the scene loaded.
		return Time.time - gameStartTime;
	}

	void Start()
	{
		gameStartTime = Time.time;
		
		// Screen size comes from the root panel's dimensions, which are in GUI units, not in
		// device pixels.
		screenWidth = (int)RootPanel.width;
		screenHeight = (int)RootPanel.height;
		
		Debug.Log(string.Format("Screen: {0} x {1}", screenWidth, screenHeight));
	}

	void Awake()
	{
		Instance = this;

		// Awake runs before Start, so the state is PLAYING before the first Update.
		state = GameplayState.PLAYING;
	}
	
	void Update()
	{
		// Mobile players read every new touch. Other platforms read only the left mouse button.
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
		{
			HandleTouches();
		}
		else
		{
			HandleClicks();
		}

		if (Input.GetKeyDown(KeyCode.X))
		{
			WindowContainer.Instance.WindowList[FocusWindowIndex].FinishWindow();
		}
	}

	void OnDestroy()
	{
		Instance = null;
	}

	void HandleTouches()
	{
		if (Input.touches.Length > 0)
		{
			// Every touch that begins this frame is processed, so two new touches in one frame can
			// each try to move focus.
			foreach (Touch touch in Input.touches)
			{
				if (touch.phase == TouchPhase.Began)
				{
					Vector2 pos = new Vector2(touch.position.x, touch.position.y);
					ProcessInput(pos);
				}
			}
		}
	}
	
	void HandleClicks()
	{
		if (Input.GetMouseButtonDown(0))
		{
			Vector2 pos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
			ProcessInput(pos);
		}
	}

	void ProcessInput(Vector2 position)
	{
		// A tap after game over restarts the level, even while paused.
		if (state == GameplayState.GAME_OVER)
		{
			Application.LoadLevel(Application.loadedLevelName);
			return;
		}

		if (isPaused == true)
		{
			return;
		}

		Vector3 point = ConvertScreenPointToGuiLocation(position, GameplayPanel.transform, GUICamera);
		VerifyMoveWindow(point);
	}

	void VerifyMoveWindow(Vector3 point)
	{
		// Shifts the point so that (0,0) is the container's top-left corner, with y growing
		// downward. The container's own offset is applied so that a scrolled grid still maps
		// correctly.
		float x = point.x + screenWidth * 0.5f - Windows.transform.localPosition.x;
		float y = -point.y + screenHeight * 0.5f  + Windows.transform.localPosition.y;

		float WIDTH = 964f;
		float HEIGHT = 1408f;

		//margin do fundo da janela
		x -= WindowContainer.GAP_HORIZONTAL;
		y -= WindowContainer.GAP_VERTICAL;
		
		// A hit counts only inside a window's bubble area within each 964x1408 cell. For example,
		// x=1000 gives 1000 % 964 = 36 and col = 1, if 36 is below BUBBLE_WIDTH.
		if (x % WIDTH < WindowContainer.BUBBLE_WIDTH && y % HEIGHT < WindowContainer.BUBBLE_HEIGHT)
		{
			int col = (int)(x / WIDTH);
			int row = (int)(y / HEIGHT);
			
			if (col >= 0 && col < WindowContainer.FOCUS_COLUMNS && row >= 0 && row < Windows.RowCount)
			{
				int index = row * WindowContainer.FOCUS_COLUMNS + col;
				// PreviousWindowIndex is saved before the change so that KickPlayer with Idle can
				// return to it.
				if (index < Windows.WindowList.Count && IsValidMove(index))
				{
					PreviousWindowIndex = FocusWindowIndex;
					FocusWindowIndex = index;
					Windows.Focus(index);
				}
			}
		}
	}
	
	/// <summary>
	/// Steps one cell in the given direction. Up and down step by a whole row. The target is not
	/// checked against the grid bounds.
	/// </summary>
	public void MoveTo(WindowDirection dir)
	{
		if (dir == WindowDirection.Idle)
		{
			return;
		}

		PreviousWindowIndex = FocusWindowIndex;

		if (dir == WindowDirection.Left)
		{
			FocusWindowIndex -= 1;
		}
		else if (dir == WindowDirection.Right)
		{
			FocusWindowIndex += 1;
		}
		else if (dir == WindowDirection.Up)
		{
			FocusWindowIndex -= WindowContainer.FOCUS_COLUMNS;
		}
		else
		{
			FocusWindowIndex += WindowContainer.FOCUS_COLUMNS;
		}

		Windows.Focus(FocusWindowIndex);
	}

	/// <summary>
	/// Only the 8 neighbouring cells, diagonals included, are valid targets. With three columns,
	/// from index 4 (row 1, col 1), index 8 (row 2, col 2) passes, but index 3 (row 1, col 0) to
	/// index 5 (row 1, col 2) fails.
	/// </summary>
	bool IsValidMove(int index)
	{
		// Moving to self ? (animation conflit)
		if (index == FocusWindowIndex)
			return false;
		
		// Move too far ? (To reach target, should move more than 1 opc)
		if (Math.Abs((index % WindowContainer.FOCUS_COLUMNS) - (FocusWindowIndex % WindowContainer.FOCUS_COLUMNS)) > 1 ||
		    Math.Abs((index / WindowContainer.FOCUS_COLUMNS) - (FocusWindowIndex / WindowContainer.FOCUS_COLUMNS)) > 1)
		{ 
			return false;
		}

		return true;
	}

	static private Vector3 ConvertScreenPointToGuiLocation(Vector2 pos, Transform localSpace, Camera cameraNGUI)
	{
		// The pixel position is turned into a 0..1 viewport position and clamped, so touches
		// outside the camera rect land on its edge.
		pos.x = Mathf.Clamp01(pos.x / cameraNGUI.pixelWidth);
		pos.y = Mathf.Clamp01(pos.y / cameraNGUI.pixelHeight);
		
		Vector3 worldPos = cameraNGUI.ViewportToWorldPoint(pos);
		return localSpace.InverseTransformPoint(worldPos);
	}
	
	public void Pause()
	{
		if (isPaused == true)
		{
			return;
		}
		
		isPaused = true;
	}

	public void Resume()
	{
		if (isPaused == false)
		{
			return;
		}
		
		isPaused = false;
	}

	/// <summary>
	/// Idle sends focus back to the previous cell. The other directions step like MoveTo, but they
	/// do not update PreviousWindowIndex.
	/// </summary>
	public void KickPlayer(WindowDirection dir)
	{
		if (dir == WindowDirection.Idle)
		{
			FocusWindowIndex = PreviousWindowIndex;
		}
		else if (dir == WindowDirection.Left)
		{
			FocusWindowIndex -= 1;
		}
		else if (dir == WindowDirection.Right)
		{
			FocusWindowIndex += 1;
		}
		else if (dir == WindowDirection.Up)
		{
			FocusWindowIndex -= WindowContainer.FOCUS_COLUMNS;
		}
		else
		{
			FocusWindowIndex += WindowContainer.FOCUS_COLUMNS;
		}

		Windows.Focus(FocusWindowIndex);
	}

	public void ShowDamagePoints(int points, Vector3 globalPosition)
	{
		GameObject go = Instantiate(PrefabNumber.gameObject) as GameObject;
		go.transform.position = globalPosition;
		// The position is set in world space before parenting, so the number keeps its place under
		// the window container. The scale is then reset to one.
		go.transform.parent = Windows.gameObject.transform;
		go.transform.localScale = Vector3.one;

		Number number = go.GetComponent<Number>();
		number.Animate(points.ToString());
	}

	public void GameOver()
	{
		state = GameplayState.GAME_OVER;
	}

	public void PlayGameOverExplosionSound()
	{
		if (GameOverExplosionSound != null)
		{
			AudioSource.PlayClipAtPoint(GameOverExplosionSound, Vector3.zero);
		}
		else
		{
			Debug.LogError("GameOverExplosionSound is null.");
		}
	}

	public void PlayPainterSound()
	{
		if (PainterSound != null)
		{
			AudioSource.PlayClipAtPoint(PainterSound, Vector3.zero);
		}
		else
		{
			Debug.LogError("PainterSound is null.");
		}
	}
}
