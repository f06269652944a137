using System;
using UnityEngine;

namespace LansaDex.Attributes
{
    /// <summary>
    /// Represents a Vector2 field holding a minimum (x) and a maximum (y), each limited to a range in the inspector.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TwoVarRangeAttribute : PropertyAttribute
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
        public readonly float min;

        /// <summary>
        /// The largest value allowed.
        /// </summary>
        public readonly float max;

        /// <summary>
        /// Label-only form; the tooltip defaults to an empty string.
        /// </summary>
        public TwoVarRangeAttribute(string label, float min, float max) : this(label, string.Empty, min, max)
        {
        }

        public TwoVarRangeAttribute(string label, string tooltip, float min, float max)
        {
            this.label = label;
            this.tooltip = tooltip;
            this.min = min;
            this.max = max;
        }
    }
}
