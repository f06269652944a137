/*
 * Falling object with a serialized bolt value, default 100000, read and written through BoltValue.
 */
using UnityEngine;
using LansaDex.Attributes;

namespace SniperSquirrel.FallingObject
{
	public class FallingObjectBonus : FallingObjectBase
	{
        [SerializeField]
        protected int _boltValue = 100000;

        public int BoltValue
        {
            get { return _boltValue; }
            set { _boltValue = value; }
        }
	}
}
