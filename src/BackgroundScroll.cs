using UnityEngine;
using System;
using LansaDex.Utility;

public class BackgroundScroll : MonoBehaviour
{
	public float BackgroundWidth = 2048f;
	public float ParallaxModifier = 4.0f;
	
	private SpriteRenderer[] children;
	private int _curIdx;
	private Vector3 _lastCameraPos;
	private bool _canMove;
	
	void Start()
	{
		// Scale
		Vector3 scale = transform.localScale;
		scale.x *= Singleton<GameManager>.Instance.ObjectScale.x;
		scale.y *= Singleton<GameManager>.Instance.ObjectScale.y;
		transform.localScale = scale;
		
		// Get children and order so we can figure out when to wrap around
		children = transform.GetComponentsInChildren<SpriteRenderer>();
		// Sorted left to right so index 0 is the leftmost tile, the first to leave the screen.
		Array.Sort(children, delegate(SpriteRenderer a, SpriteRenderer b) { return a.transform.position.x.CompareTo(b.transform.position.x); });
		_lastCameraPos = Camera.main.transform.position;
		
		// Make sure the background is scaled the same way we scale the stuff in front of it.
		BackgroundWidth = Singleton<GameManager>.Instance.ObjectScale.x * children[0].sprite.rect.width;
	}
	
	void Update()
	{
		// Only once the backgrounds are visible are we allowed to move
		if(!_canMove)
			_canMove = children[0].renderer.isVisible;
		
		// Get our delta for the current position				
		Vector3 curCameraPos = Camera.main.transform.position;
		Vector3 deltaPos = (curCameraPos - _lastCameraPos);
		_lastCameraPos = curCameraPos;
		
		// Only try to move when the delta is appropriate
		if(deltaPos.x > 0)
		{
			// Moves only forward. A ParallaxModifier of 4 moves the layer a quarter as far as the
			// camera, so it appears to lag behind.
			transform.Translate(Vector3.right * deltaPos.x/ParallaxModifier);
		}
	}
	
	void LateUpdate()
	{
		// Only wrap once the background has gone past the current screen
		if(_canMove && !children[_curIdx].renderer.isVisible)
		{
			// Jumps the tile past all the others by the whole strip width, e.g. three 2048-wide
			// tiles move it 6144. Tiles must touch and share one width.
			children[_curIdx].transform.Translate(Vector3.right * BackgroundWidth * children.Length, Space.World);
			// The next leftmost tile becomes the one checked for wrapping.
			_curIdx = (_curIdx + 1) % children.Length;
		}
	}
}
