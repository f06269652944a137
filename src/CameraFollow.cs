/*
 * Keeps the camera ahead of a target that moves right. Once the target passes a third of the
 * screen width, a coroutine slides the camera by a distance predicted from the target's speed.
 * That speed comes from its Rigidbody2D, or from its AutoMoveBehaviour if it has none.
 */
using UnityEngine;
using System.Collections;
using LansaDex.Utility;

public class CameraFollow : MonoBehaviour 
{
	public Transform target;	
	public float timeToMove = 0.75f;
	
	private bool _bIsMoving;
	private float _dist;
	private Vector3 _rightEdge;
	private Vector3 _leftEdge;
	
	private bool _useAutoMove;
	private AutoMoveBehaviour _autoMove;
	
	void Start()
	{
		_rightEdge = new Vector3(Screen.width / 3, 0f, 0f);
		_leftEdge = new Vector3(Screen.width / 3, 0f, 0f);
		_dist = 2 * camera.orthographicSize * camera.aspect;
		
		_useAutoMove = target.rigidbody2D == null;
		if(_useAutoMove)
			_autoMove = target.GetComponent<AutoMoveBehaviour>();
	}
	
	void LateUpdate () 
	{		
		updatePosition();		
	}
	
	void updatePosition()
	{		
		var leftEdge = camera.ScreenToWorldPoint(_leftEdge).x;
		if(target == null || target.position.x <= leftEdge)
		{
			return;
		}
		
		if(!_bIsMoving)
		{
			var rightEdge = camera.ScreenToWorldPoint(_rightEdge).x;
			// Places where the target will be after timeToMove at the one-third mark. For example,
			// x 500, speed 300, 0.75 s and edge 400 give 500 + 225 - 400 = 325.
			_dist = target.position.x + (_useAutoMove ? _autoMove.Speed.x : target.rigidbody2D.velocity.x)*timeToMove - rightEdge;	
			StartCoroutine(moveCamera());
		}
	}
	
	IEnumerator moveCamera()
	{
		_bIsMoving = true;
		Vector3 target = transform.position + _dist * Vector3.right; 
		float time = 0f;
		float xPrime = transform.position.x;
		while(time < timeToMove)
		{
			Vector3 pos = transform.position;
			time += Time.deltaTime;
			pos.x = Tweens.LinearTween(time, xPrime, _dist, timeToMove);
			transform.position = pos;
			yield return null;
		}			
		// Snaps to the exact end point, since the last frame's time can overshoot timeToMove.
		transform.position = target;			
		_bIsMoving = false;
	}
}
