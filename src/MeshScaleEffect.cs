using UnityEngine;
using System.Collections;
using LansaDex.Utility;

/// <summary>
/// Pops a score text up in scale and back, then deactivates it so its pool can hand it out again.
/// </summary>
public class MeshScaleEffect : MonoBehaviour
{
	public float PopScale = 1.5f;
	public float TimeToScale = 0.5f;

	private Vector3 _baseScale;

	void Awake()
	{
		_baseScale = transform.localScale;
	}

	public void StartScaling()
	{
		StartCoroutine( scale() );
	}

	private IEnumerator scale()
	{
		float time = 0f;
		while( time < TimeToScale )
		{
			transform.localScale = _baseScale * Tweens.LinearTween( time, PopScale, 1f - PopScale, TimeToScale );
			time += Time.deltaTime;
			yield return null;
		}
		transform.localScale = _baseScale;
		gameObject.SetActive( false );
	}
}
