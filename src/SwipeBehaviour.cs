/*
 * Turns touch or left-mouse input into swipe events. Start picks touchSwipe on mobile or with the
 * editor remote, and nonTouchSwipe otherwise; Update runs the chosen one every frame. Both record
 * where and when each finger went down in _touchStarts and keep its latest state in _touches, with
 * the mouse using finger id 0. On release, isValidSwipe checks elapsed time and distance, and
 * OnSwipe receives the start and end records.
 */
using UnityEngine;
using System.Collections.Generic;
using LansaDex.Utility;

/**
 * Handles swipes and dispatches swipes to the subscribers.
 */ 
public class SwipeBehaviour : MonoBehaviour 
{
	private delegate void SwipeGatherer();
	public event SwipeHandler OnSwipe;
	private SwipeGatherer _swipeInputFunc = null;	

	/// <summary>
	/// Value type, captured once when the press begins.
	/// </summary>
	public struct TouchStartInfo
	{
		public Vector2 startPosition;
		public float startTime;
		
		public TouchStartInfo(Vector2 startPosition, float startTime)
		{
			this.startPosition = startPosition;
			this.startTime = startTime;
		}
	} 
	
	/// <summary>
	/// Reference type, so changing an entry taken from _touches updates the stored one;
	/// nonTouchSwipe's held branch depends on this.
	/// </summary>
	public class TouchInfo
	{
		public float deltaTime = 0;
		public Vector2 deltaPosition = Vector2.zero;
		/// <summary>
		/// The defaults -1 and Canceled mark an info that was not filled from a touch.
		/// </summary>
		public int fingerId = -1;
		public TouchPhase phase = TouchPhase.Canceled;
		public Vector2 position = Vector2.zero;
		public int tapCount = -1;
		
		public TouchInfo() {}
		
		public TouchInfo(Touch unityTouch)
		{
			deltaPosition = unityTouch.deltaPosition;
			deltaTime = unityTouch.deltaTime;
			fingerId = unityTouch.fingerId;
			phase = unityTouch.phase;
			position = unityTouch.position;
			tapCount = unityTouch.tapCount;
		}
		
		public void UpdateFromTouch(Touch unityTouch)
		{
			deltaPosition = unityTouch.deltaPosition;
			deltaTime = unityTouch.deltaTime;
			fingerId = unityTouch.fingerId;
			phase = unityTouch.phase;
			position = unityTouch.position;
			tapCount = unityTouch.tapCount;			
		}
	}
	
	private Dictionary<int, TouchInfo> _touches = new Dictionary<int, TouchInfo>();
	private Dictionary<int, TouchStartInfo> _touchStarts = new Dictionary<int, TouchStartInfo>();

	/// <summary>
	/// Minimum hold in seconds of unscaled time; quicker releases are not swipes.
	/// </summary>
	public float minTimeForSwipe = 0.5f;
	/// <summary>
	/// Minimum straight-line distance from press to release in screen pixels, compared squared.
	/// </summary>
	public float minDistanceForSwipe = 50f;
	
	// Use this for initialization
	private void Start () {
		if(Singleton<GameManager>.Instance.IsMobile || Singleton<GameManager>.Instance.IsEditorWithRemote)
		{			
			_swipeInputFunc = touchSwipe;
		}
		else
		{		
			_swipeInputFunc = nonTouchSwipe;			
		}
	}
	
	// Update is called once per frame
	private void Update () 
	{
		_swipeInputFunc();
	}

	/**
	 * Checks if the finger has swiped far enough on a mobile device
	 * Raises necessary events if it has.
	 * Updates the touch info per touch otherwise.
	 */
	private void touchSwipe()
	{	
		foreach(Touch touch in Input.touches)
		{			
			switch(touch.phase)
			{
				case TouchPhase.Began:					
					// A new Began for a reused finger id replaces both records; entries are never
					// removed.
					_touches[touch.fingerId] = new TouchInfo(touch);
					_touchStarts[touch.fingerId] = new TouchStartInfo(touch.position, Time.unscaledTime);
					break;
				case TouchPhase.Ended:
					// An end with no recorded Began is ignored.
					if(_touches.ContainsKey(touch.fingerId))
					{
						_touches[touch.fingerId].UpdateFromTouch(touch);
						if(isValidSwipe(touch.fingerId) && OnSwipe != null)
							OnSwipe(_touchStarts[touch.fingerId], _touches[touch.fingerId]);
					}
					break;
				// Moved, Stationary and Canceled only update the record, so a cancelled touch
				// never raises a swipe.
				default:
					if(_touches.ContainsKey(touch.fingerId))
					{
						_touches[touch.fingerId].UpdateFromTouch(touch);
					}
					break;
			}
		}
	}
	
	/**
	 * Check if the swipe is a valid swipe, designed for non-touch.
	 * Otherwise updates mouse0 position and raises events as necessary.
	 * Storing 0 as a touch id in order to keep classes the same.
	 */
	private void nonTouchSwipe()
	{			
		// Button-down is tested first, so the press frame only records the start even though
		// GetMouseButton is also true then.
		if(Input.GetMouseButtonDown(0))
		{			
			TouchInfo info = new TouchInfo();
			Vector2 mousePosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
			
			info.deltaPosition = Vector2.zero;
			info.deltaTime = 0;			
			info.fingerId = 0;
			info.phase = TouchPhase.Began;
			info.position = mousePosition;
			info.tapCount = 1;
			
			_touches[0] = info;
			
			TouchStartInfo startInfo;
			startInfo.startPosition = mousePosition;
			startInfo.startTime = Time.unscaledTime;
			_touchStarts[0] = startInfo;
			
		}
		else if(Input.GetMouseButton(0))
		{
			// Expects the entry made at button-down.
			TouchInfo info = _touches[0];
			Vector2 newPosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
			info.deltaPosition = newPosition - info.position;
			info.deltaTime = Time.unscaledDeltaTime;
			info.position = newPosition;
			// Movement over 0.01 pixels (0.0001 squared) counts as Moved.
			if(info.deltaPosition.sqrMagnitude > 0.0001f || info.deltaPosition.sqrMagnitude < -0.0001f)
			{
				info.phase = TouchPhase.Moved;
			}
			else
			{
				info.phase = TouchPhase.Stationary;
			}
		}
		else if(Input.GetMouseButtonUp(0))
		{
			TouchInfo info = _touches[0];			
			Vector2 newPosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
			info.deltaPosition = newPosition - info.position;
			info.deltaTime = Time.unscaledDeltaTime;
			info.position = newPosition;
			info.phase = TouchPhase.Ended;
			
			_touches[0] = info;
			if(isValidSwipe(0) && OnSwipe != null)
				OnSwipe(_touchStarts[0], _touches[0]);
		}
	}
	
	/**
	 * Checks to see if the swipe is a valid distance and time duration.
	 */ 
	private bool isValidSwipe(int id)
	{		
		TouchInfo touch = _touches[id];
		TouchStartInfo startInfo = _touchStarts[id];
		
		// Measured against the current time, which in the release frame is the release time.
		// Pressed at 1.0 s and released at 1.6 s after moving (30, 40): 0.6 >= 0.5 and 30² + 40² =
		// 2500 >= 50², so the swipe is valid.
		bool isValidSwipe = Time.unscaledTime - startInfo.startTime >= minTimeForSwipe;
		isValidSwipe = isValidSwipe && (touch.position - startInfo.startPosition).sqrMagnitude >= (minDistanceForSwipe * minDistanceForSwipe);
		return isValidSwipe;
	}
}
