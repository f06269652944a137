/*
 * Scales both axes by the manager's vertical object scale, keeping the prefab's proportions, and
 * plays its explosion clip once on start.
 */
using UnityEngine;
using LansaDex.Utility;

public class ExplosionBehaviour : MonoBehaviour 
{
	public AudioClip ExplosionClip;

	void Start () {
		Vector3 scale = transform.localScale;
		scale.x *= Singleton<GameManager>.Instance.ObjectScale.y;
		scale.y *= Singleton<GameManager>.Instance.ObjectScale.y;
		transform.localScale = scale;
		Singleton<GameManager>.Instance.AudioManager.PlaySound(SoundType.Other, ExplosionClip);
	}
}
