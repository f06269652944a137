/*
 * On Start, starts the chain lightning on the LightningBolt singleton's object from the assigned
 * initial Transform.
 */
using UnityEngine;
using LansaDex.Utility;

public class TestLightning : MonoBehaviour
{
	public Transform initial;

	// Use this for initialization
	void Start()
	{
		var controller = Singleton<LightningBolt>.Instance.gameObject.GetComponent<ChainLightningBehaviour>();
		controller.StartLightning(initial);
	}
}
