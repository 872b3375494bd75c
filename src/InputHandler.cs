/*
 * Turns mouse input on the touch board into tile touches, drags, colour-circle taps, double taps
 * and press-and-hold events for a static IInputCallback set through SetCallback. Update skips
 * frames where the pointer or a touch is over UI, then MouseDetect steps a tap-phase state machine
 * on button down, held and up. A background thread started in Start polls tapPhase every 3 ms.
 * When SingleTapDown or SingleTapUp lasts longer than doubleTapReactionTime, it sets isTapDownFail
 * or isTapUpFail, and the next MouseDetect resolves that timed-out tap. While a first press is
 * undecided, drag positions over tiles are queued and later replayed as tile touches.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

public class InputHandler : MonoBehaviour {
	/// <summary>
	/// Screen pixels a circle press may drift from holdPosition and still count as held.
	/// </summary>
	private const float allowableMouseDistance = 10;

	/// <summary>
	/// None becomes SingleTapDown on press and SingleTapUp on release before the timeout. A second
	/// press then gives DoubleTapFinish, and a still circle press past the timeout gives PressHeld.
	/// </summary>
	private enum TapPhase {
		None = 0, SingleTapDown, SingleTapUp, DoubleTapDown, DoubleTapFinish, PressHeld
	}

	private static IInputCallback inputCallback;
	public static void SetCallback(IInputCallback callback) {
		inputCallback = callback;
	}

    public Camera rayCastCamera;

	public string touchLayerName = "TouchBoard";
	public string uiTouchLayerName = "UI";

	private int touchBoardLayer;
	private int uiTouchBoardLayer;

	public bool isMouseInput = false;

    /// <summary>
    /// Seconds allowed for each step of a double tap; the thread turns it into whole milliseconds,
    /// so 0.12 becomes 120.
    /// </summary>
    public float doubleTapReactionTime = 0.12f;
	private float lastTapTime = -1;

	private PaletteTileObj currentTileObj;

	private Queue<Vector3> mousePositionQueue;

	private bool isPressingCircle;
	private bool isMousePressed;
	private bool isPressingUI;

	private TapPhase tapPhase = TapPhase.None;

	EventSystem eventSystem;

	private Vector2 holdPosition;

	// thread
	private Thread inputThread;
	/// <summary>
	/// threadTapPhase is the last phase the thread saw. The thread sets the two fail flags, and
	/// MouseDetect clears them on the main thread.
	/// </summary>
	TapPhase threadTapPhase = TapPhase.None;
	bool isTapDownFail = false;
	bool isTapUpFail = false;

	// Use this for initialization
	void Start () {
		// Layer indices are shifted into bit masks for Physics.Raycast.
		touchBoardLayer = 1 << LayerMask.NameToLayer(touchLayerName);
		uiTouchBoardLayer = 1 << LayerMask.NameToLayer (uiTouchLayerName);

		mousePositionQueue = new Queue<Vector3> ();
		tapPhase = TapPhase.None;

		eventSystem = EventSystem.current;

		inputThread = new Thread (InputThreadRun);
		inputThread.Start ();
	}

	void OnDestroy() {
		// The thread loop has no exit condition, so it is aborted here.
		inputThread.Abort ();
	}

	// Update is called once per frame
	void Update () {
		if (eventSystem != null && eventSystem.IsPointerOverGameObject ()) {
			return;
		}

		foreach (var touch in Input.touches) {
			if(eventSystem.IsPointerOverGameObject(touch.fingerId)) {
				return;
			}
		}

        MouseDetect();
	}

	/// <summary>
	/// Casts only against the chosen layer mask, and obj is assigned only when the hit's tag
	/// matches. Callers pass obj as null, so a tag mismatch returns false.
	/// </summary>
	bool RaycastObj<T> (Vector3 screenPos, ref T obj, bool isTouchBoard, string tag = "Untagged") where T : Component {
		RaycastHit hit;
		if(Physics.Raycast(rayCastCamera.ScreenPointToRay(screenPos), out hit, Mathf.Infinity, isTouchBoard ? touchBoardLayer : uiTouchBoardLayer)) {
			if (hit.transform.tag == tag) {
				obj = hit.transform.GetComponent<T> ();
			}
			if (obj != null) {
				return true;
			} else {
				return false;
			}
		} else {
			return false;
		}
	}

	void MouseDetect() {
		if (inputCallback == null) {
			return;
		}

		// A first press outlived the timer. On the circle and held still past 1.5 ×
		// doubleTapReactionTime (180 ms by default), it becomes a press-hold. Off the circle, all
		// queued drags replay. Otherwise all but the newest queued position replay and the flag
		// stays set for the next frame.
		if (isTapDownFail) {
			if (isPressingCircle && Time.realtimeSinceStartup - lastTapTime > doubleTapReactionTime*1.5f
				&& Vector2.Distance(holdPosition, Input.mousePosition) < allowableMouseDistance) {
				tapPhase = TapPhase.PressHeld;
				inputCallback.OnPressHeld (rayCastCamera.ScreenToWorldPoint (Input.mousePosition));
				isTapDownFail = false;
			} else if(!isPressingCircle) {
				tapPhase = TapPhase.None;
				CheckQueuedTap (0);
				isTapDownFail = false;
			} else {
				CheckQueuedTap (1);
			}
		}

		// A first tap got no second press in time. On the circle it counts as a circle tap at
		// holdPosition unless it already became a press-hold; off the circle, queued drags replay
		// and the drag ends.
		if (isTapUpFail) {
			if (isPressingCircle) {
				if(tapPhase != TapPhase.PressHeld) {
					inputCallback.OnColorCircleTouched (rayCastCamera.ScreenToWorldPoint (holdPosition));
				}
			} else {
				CheckQueuedTap (0);
				inputCallback.OnTileDragFinished ();
			}

			Debug.Log ("isTapUpFail");

			tapPhase = TapPhase.None;
			isTapUpFail = false;
		}

		if (tapPhase == TapPhase.PressHeld) {
			inputCallback.OnPressHolding (rayCastCamera.ScreenToWorldPoint (Input.mousePosition));
		}

		// mouse button up
		if (Input.GetMouseButtonUp (0) && isMousePressed) {
			currentTileObj = null;

			// up after single tap undetermined
			if(!isPressingCircle && ( tapPhase == TapPhase.None || tapPhase == TapPhase.SingleTapDown)) {
				inputCallback.OnTileDragFinished ();
			}

			// If the button is released before the timer fires, the handler waits in SingleTapUp
			// for a second press. After it fires, the tap resolves at once: a circle tap if
			// nothing was queued, else queued drags replay and the drag ends.
			if(tapPhase == TapPhase.SingleTapDown) {
				if(!isTapDownFail) {
					tapPhase = TapPhase.SingleTapUp;
					lastTapTime = Time.realtimeSinceStartup;
				}else {
					if(isPressingCircle && mousePositionQueue.Count == 0) {
						inputCallback.OnColorCircleTouched(rayCastCamera.ScreenToWorldPoint(Input.mousePosition));
					}else {
						CheckQueuedTap();
						inputCallback.OnTileDragFinished();
					}
					tapPhase = TapPhase.None;
					isTapDownFail = false;
				}
			}

			if (tapPhase == TapPhase.DoubleTapFinish) {
				tapPhase = TapPhase.None;
			} else if (tapPhase == TapPhase.PressHeld) {
				tapPhase = TapPhase.None;
				inputCallback.OnPressHoldFinished (rayCastCamera.ScreenToWorldPoint (Input.mousePosition));
				// Parked off-screen until the next circle press sets it again.
				holdPosition = new Vector2(-1000, -1000);
			}
			isMousePressed = false;
		
		// mouse button down
		} else if (Input.GetMouseButtonDown (0)) {
			// A second press inside the window completes the double tap, and the queued drag
			// positions are dropped so they never become tile touches.
			if (tapPhase == TapPhase.SingleTapUp) {
				if(!isTapUpFail) {
					tapPhase = TapPhase.DoubleTapFinish;
					mousePositionQueue.Clear();
					inputCallback.OnDoubleTapped ();
				}
			}else if(tapPhase == TapPhase.None) {
				lastTapTime = Time.realtimeSinceStartup;
				// The colour-circle test is made once at press time and holds for the whole
				// gesture.
				isPressingCircle = CheckColorCircle();
				tapPhase = TapPhase.SingleTapDown;
				if(isPressingCircle) {
					holdPosition = Input.mousePosition;
				}
			}
			isMousePressed = true;
		}else if(Input.GetMouseButton(0)) {
			// With no gesture pending, dragging touches each new tile at once. During an undecided
			// first press, positions over tiles are queued instead.
			if(tapPhase == TapPhase.None) {
				CheckSingleTap(Input.mousePosition);
			}else if(tapPhase == TapPhase.SingleTapDown && IsRayCastPaletteTileObj(Input.mousePosition)) {
				mousePositionQueue.Enqueue(Input.mousePosition);
			}
		}
	}


	/// <summary>
	/// Loops every 3 ms. A timer of doubleTapReactionTime in milliseconds starts on None to
	/// SingleTapDown or SingleTapDown to SingleTapUp and drops by 3 each loop. At 120 ms it goes
	/// negative on the 41st pass, and the matching fail flag is set. Any other phase cancels the
	/// timer. After raising a flag, the thread idles until tapPhase differs from what it last saw.
	/// </summary>
	void InputThreadRun() {
		TapPhase currentPhase = TapPhase.None;
		int remainTimer = 0;
		bool isUpdated = false;
		while(true) {
			if(isUpdated) {
				if(threadTapPhase == tapPhase) {
					Thread.Sleep (3);
					continue;
				}else {
					isUpdated = false;
				}
			}

			if (threadTapPhase == TapPhase.None && tapPhase == TapPhase.SingleTapDown) {
				remainTimer = (int)(doubleTapReactionTime*1000);
				currentPhase = TapPhase.SingleTapDown;
			} else if(threadTapPhase == TapPhase.SingleTapDown && tapPhase == TapPhase.SingleTapUp) {
				remainTimer = (int)(doubleTapReactionTime*1000);
				currentPhase = TapPhase.SingleTapUp;
			} else if(currentPhase != TapPhase.None && tapPhase != TapPhase.SingleTapUp
				&& tapPhase != TapPhase.SingleTapDown) {
				currentPhase = TapPhase.None;
			}

			threadTapPhase = tapPhase;

			if(currentPhase != TapPhase.None) {
				remainTimer -= 3;
				if(remainTimer < 0) {
					if(currentPhase == TapPhase.SingleTapDown) {
						isTapDownFail = true;
						isUpdated = true;
					}else if(currentPhase == TapPhase.SingleTapUp) {
						isTapUpFail = true;
						isUpdated = true;
					}

					currentPhase = TapPhase.None;
				}
			}

			Thread.Sleep (3);
		}
	}

	/// <summary>
	/// Reports a tile only when it differs from the last one touched, so a drag inside one tile
	/// fires once; release clears currentTileObj.
	/// </summary>
	void CheckSingleTap(Vector3 tapPosition) {
		PaletteTileObj obj = null;
		if (RaycastObj<PaletteTileObj> (tapPosition, ref obj, true)) {
			if (currentTileObj != obj) {
				inputCallback.OnTileObjTouched (obj);
				currentTileObj = obj;
			}
		}
	}

	bool CheckColorCircle() {
		Transform obj = null;
        if (RaycastObj<Transform>(Input.mousePosition, ref obj, true, "ColorCircle"))
        {
			return true;
		}
		return false;
	}

	private void CheckQueuedTap(int remainTap = 0) {
		// Replays queued positions oldest first, leaving the newest remainTap of them in the
		// queue.
		while (mousePositionQueue.Count > remainTap) {
			Vector3 pos = mousePositionQueue.Dequeue ();
			CheckSingleTap (pos);
		}
	}

	private bool IsRayCastPaletteTileObj(Vector3 tapPosition) {
		PaletteTileObj obj = null;
		if (RaycastObj<PaletteTileObj> (tapPosition, ref obj, true)) {
			return true;
		} else {
			return false;
		}
	}
}
