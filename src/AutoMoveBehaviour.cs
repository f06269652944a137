/*
 * Moves its object rightward every frame. Speed starts at startHorizSpeed and rises by
 * baseAcceleration per second until it reaches topHorizSpeed. Start scales all three values by the
 * game manager's vertical object scale, and Speed exposes the current value.
 */
using UnityEngine;
using LansaDex.Utility;

public class AutoMoveBehaviour : MonoBehaviour
{
	public float startHorizSpeed = 200f;
	public float topHorizSpeed = 300f;
	public float baseAcceleration = 10f;
	public Vector2 Speed
	{
		get
		{
			return Vector2.right * _curSpeed;
		}
	}
	private float _curSpeed;
	
	void Start()
	{
		startHorizSpeed *= Singleton<GameManager>.Instance.ObjectScale.y;
		baseAcceleration *= Singleton<GameManager>.Instance.ObjectScale.y;
		topHorizSpeed *= Singleton<GameManager>.Instance.ObjectScale.y;
		_curSpeed = startHorizSpeed;
	}
	
	void Update()
	{
		if(_curSpeed < topHorizSpeed)
			_curSpeed = Mathf.Min(topHorizSpeed, _curSpeed + Time.deltaTime * baseAcceleration);
		transform.Translate(Vector3.right * _curSpeed * Time.deltaTime);
	}
}
