/*
 * Scales itself to the object scale and destroys itself once no camera sees it.
 */
using UnityEngine;
using LansaDex.Utility;

public class TutorialBehaviour : MonoBehaviour 
{	
	void Start()
	{
		transform.localScale = Singleton<GameManager>.Instance.ObjectScale;
	}

	void OnBecameInvisible()
	{
		GameManager.Destroy(gameObject);		
	}
}
