using System;
using UnityEngine;

namespace LansaDex.Attributes
{
    /// <summary>
    /// Represents a Vector2 field holding a whole minimum (x) and maximum (y), each limited to a range in the inspector.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TwoVarIntRangeAttribute : PropertyAttribute
    {
        /// <summary>
        /// The label of the property. This is the name which will be displayed in the Unity Inspector.
        /// </summary>
        public readonly string label;

        /// <summary>
        /// The tooltip of the property.
        /// </summary>
        public readonly string tooltip;

        /// <summary>
        /// The smallest value allowed.
        /// </summary>
        public readonly int min;

        /// <summary>
        /// The largest value allowed.
        /// </summary>
        public readonly int max;

        /// <summary>
        /// Label-only form; the tooltip is an empty string.
        /// </summary>
        public TwoVarIntRangeAttribute(string label, int min, int max)
        {
            this.label = label;
            this.tooltip = string.Empty;
            this.min = min;
            this.max = max;
        }
    }
}
