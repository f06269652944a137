/*
 * Finds the BoltBehaviour on the same object and builds a powerup for powerupType. It binds the
 * powerup's OnActivateAbility to the bolt's destroy event, so the ability runs when that bolt is
 * killed. Only Explode creates a powerup; None leaves the bolt unchanged.
 */
using UnityEngine;
using LansaDex.Utility;

// If this bolt has a powerup, it'll get bootstrapped with one of these 
public class BoltPowerupBootstrapper : MonoBehaviour 
{
	public PowerupType powerupType;
	
	public void BindPowerup()
	{
		BoltBehaviour bolt = gameObject.GetComponent<BoltBehaviour>();
		if(bolt != null)
		{
			IBoltPowerup powerup = GetPowerup();
			if(powerup == null)
			{
				return;
			}
			powerup.SetAttatchedBolt(bolt);
			powerup.SetDestroyHandler(new BoltDestroyEventHandler(powerup.OnActivateAbility));
		}
		else
		{
			Debug.Log("No bolt behaviour for powerup");
		}
	}
	
	private IBoltPowerup GetPowerup()
	{
		switch(powerupType)
		{
		case PowerupType.Explode:
			return new BoltPowerupExplode();
		case PowerupType.None:
		default:
			return null;
		}
	}
}
