using UnityEngine;
using System.Collections;
using LansaDex.Utility;

namespace SniperSquirrel.FallingObject
{
	/**
	 * Manages the behaviour of the player's held power.	
	 */
	public class PowerupController : MonoBehaviour
	{		
		public static int MaxPowerupCount = 3;
	
		
		
		/// <summary>
		/// The capacity is only a starting size. The queue briefly holds one more until
		/// DropExcessPowerups trims it.
		/// </summary>
		private Queue _powerupTypeQueue = new Queue(MaxPowerupCount);
		
		public void GivePlayerPowerup(PowerupType type, Sprite powerupSprite)
		{
			_powerupTypeQueue.Enqueue(type);			
			// Trimming removes from the front, so a fourth power-up discards the currently active
			// one, not the new one.
			DropExcessPowerups();			
			// The bolt sprite follows the newest power-up even when an older one is active.
			Singleton<GameManager>.Instance.Player.NextBoltSprite = powerupSprite;
		}
		
		public PowerupType GetActivePowerup()
		{
			if(_powerupTypeQueue.Count > 0)
			{
				object obj = _powerupTypeQueue.Peek();
				if(obj is PowerupType)
					return (PowerupType)obj;
			}
			return PowerupType.None;
		}
		
		/**
		 * Gets and removes the current player's power up
		 * I.E. replaces it with the next one, etc
		 */
		public PowerupType UseActivePowerup()
		{
			if(_powerupTypeQueue.Count > 0)
			{				
				return (PowerupType)_powerupTypeQueue.Dequeue();
			}
			return PowerupType.None;
		}
		
		/**
		 * Cycles the powers in the player's queue.
		 */
		public PowerupType CyclePowerup()
		{	
			if(_powerupTypeQueue.Count > 0)
				_powerupTypeQueue.Enqueue(_powerupTypeQueue.Dequeue());
			return GetActivePowerup();			
		}
		
		public void DropExcessPowerups()
		{
			while(_powerupTypeQueue.Count > MaxPowerupCount)
			{
				_powerupTypeQueue.Dequeue();
			}
		}
	}
}
