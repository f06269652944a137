/*
 * Falling object that hands the player its powerup type and special bolt sprite when hit.
 */
using UnityEngine;
using LansaDex.Utility;
using LansaDex.Attributes;

namespace SniperSquirrel.FallingObject
{
	public class FallingObjectPowerup : FallingObjectBase
	{
		[PrivateSerialized("Powerup Type")]
        [SerializeField]
		private PowerupType _powerupType;
		
		[PrivateSerialized("Special Bolt Sprite")]
        [SerializeField]
		private Sprite _boltSprite;
		
		public PowerupType PowerupType { get { return _powerupType; } set { _powerupType = value; } }
		
		protected override void OnHitByBolt(FallingObjectHitEventArgs e)
		{
		    // Granted before the base raises BoxHitByBolt, so the powerup is in place by the time
		    // hit handlers run.
		    Singleton<GameManager>.Instance.PowerupController.GivePlayerPowerup(this.PowerupType, _boltSprite);
 		    base.OnHitByBolt(e);
		}
		
		
	}
}
