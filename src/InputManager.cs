using UnityEngine;

/*
 * Touch gestures of the run, read every frame from the first touch (or the mouse when there is no
 * touch) :
 * - currentTouchElapsedTime : how long the current touch has been held, 0 when there is none;
 * - vertUpMoveDetected / vertDownMoveDetected : true during the frame where the current touch has
 *   moved vertically, from where it began, by more than swipeMinDistanceScreenRatio of the screen
 *   height (more vertically than horizontally). One swipe per touch.
 */
public class InputManager : MonoBehaviour
{
	public static InputManager manager;

	[Range(0.01f, 0.5f)]
	public float swipeMinDistanceScreenRatio = 0.08f;

	public float currentTouchElapsedTime { get; private set; }
	public bool vertUpMoveDetected { get; private set; }
	public bool vertDownMoveDetected { get; private set; }

	private bool touchInProgress;
	private bool swipeDoneForThisTouch;
	private Vector2 touchStartPosition;

	void Awake()
	{
		manager = this;
	}

	void Update()
	{
		vertUpMoveDetected = false;
		vertDownMoveDetected = false;

		bool touchBegan = false;
		bool touchHeld = false;
		Vector2 touchPosition = Vector2.zero;

		if (Input.touchCount > 0)
		{
			Touch touch = Input.GetTouch(0);
			touchPosition = touch.position;
			touchBegan = touch.phase == TouchPhase.Began;
			touchHeld = touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled;
			if (!touchBegan && !touchInProgress)
			{
				// touch not seen beginning (e.g. begun during a pause) : it begins now
				touchBegan = true;
			}
			DetectSwipe(touchBegan, touchPosition);
		}
		else if (Input.GetMouseButton(0) || Input.GetMouseButtonUp(0))
		{
			touchPosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
			touchBegan = Input.GetMouseButtonDown(0) || !touchInProgress;
			touchHeld = Input.GetMouseButton(0);
			DetectSwipe(touchBegan, touchPosition);
		}

		if (touchHeld)
		{
			touchInProgress = true;
			currentTouchElapsedTime += Time.deltaTime;
		}
		else
		{
			touchInProgress = false;
			currentTouchElapsedTime = 0;
		}
	}

	private void DetectSwipe(bool touchBegan, Vector2 touchPosition)
	{
		if (touchBegan)
		{
			touchStartPosition = touchPosition;
			swipeDoneForThisTouch = false;
			currentTouchElapsedTime = 0;
			return;
		}

		if (swipeDoneForThisTouch)
			return;

		Vector2 move = touchPosition - touchStartPosition;
		float minDistance = swipeMinDistanceScreenRatio * Screen.height;
		if (Mathf.Abs(move.y) > minDistance && Mathf.Abs(move.y) > Mathf.Abs(move.x))
		{
			swipeDoneForThisTouch = true;
			if (move.y > 0)
			{
				vertUpMoveDetected = true;
			}
			else
			{
				vertDownMoveDetected = true;
			}
		}
	}
}
