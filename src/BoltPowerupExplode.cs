/*
 * An explosive powerup. On activation it spawns the game manager's explosion prefab at the bolt's
 * position, then deactivates at once, detaching from the bolt's destroy event.
 */
using UnityEngine;
using LansaDex.Utility;

public class BoltPowerupExplode : BoltPowerupBase, IBoltPowerup
{
	public static GameObject _explosionPrefab = null;

	public override void ActivateAbility()
	{
		Debug.Log("Boom");
		CreateExplosion();
		OnDeActivateAbility(this, null);
	}

	public override void DeActivateAbility()
	{
		Debug.Log("No more Boom");
	}

	private void CreateExplosion()
	{
		GameManager.Instantiate(Singleton<GameManager>.Instance.ExplosionPrefab, BoltAttatchedTo.transform.position, Quaternion.identity);
	}
	
}
