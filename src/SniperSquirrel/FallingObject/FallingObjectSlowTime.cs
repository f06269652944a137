/*
 * Falling object carrying a serialized slow percentage, default 1.0, read and written through
 * SlowPercentage.
 */
using UnityEngine;
using LansaDex.Attributes;

namespace SniperSquirrel.FallingObject
{
	public class FallingObjectSlowTime : FallingObjectBase
	{
        [SerializeField]
        protected float _slowPercentage = 1.0f;

        public float SlowPercentage
        {
            get { return _slowPercentage; }
            set { _slowPercentage = value; }
        }
	}
}
