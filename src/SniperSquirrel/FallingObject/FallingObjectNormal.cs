/*
 * Falling object that adds only a miss-counting flag, which defaults to false.
 */
using UnityEngine;

namespace SniperSquirrel.FallingObject
{
	public class FallingObjectNormal : FallingObjectBase
	{    
		public bool IsCountedForMiss = false;
	}
}
