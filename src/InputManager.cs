/*
 * Touch gestures of the run, read every frame from the first touch :
 * - currentTouchElapsedTime : how long the current touch has been held, 0 when there is none;
 * - vertUpMoveDetected / vertDownMoveDetected : true during the frame where the current touch has
 *   moved vertically, from where it began, by more than swipeMinDistanceScreenRatio of the screen
 *   height (more vertically than horizontally). One swipe per touch.
 */
using UnityEngine;

public class InputManager : MonoBehaviour
{
	public static InputManager manager;

	[Range(0.01f, 0.5f)]
	public float swipeMinDistanceScreenRatio = 0.08f;

	public float currentTouchElapsedTime { get; private set; }
	public bool vertUpMoveDetected { get; private set; }
	public bool vertDownMoveDetected { get; private set; }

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

		bool touchHeld = false;

		if (Input.touchCount > 0)
		{
			Touch touch = Input.GetTouch(0);
			touchHeld = touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled;
			DetectSwipe(touch.phase == TouchPhase.Began, touch.position);
		}

		if (touchHeld)
		{
			currentTouchElapsedTime += Time.deltaTime;
		}
		else
		{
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
