using System;
using UnityEngine;

namespace LansaDex.Attributes
{
    /// <summary>
    /// Represents a private serialized int field, limited to a range in the inspector.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class PrivateIntRangeAttribute : PropertyAttribute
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
        /// Label-only form; the tooltip defaults to an empty string.
        /// </summary>
        public PrivateIntRangeAttribute(string label, int min, int max) : this(label, string.Empty, min, max)
        {
        }

        public PrivateIntRangeAttribute(string label, string tooltip, int min, int max)
        {
            this.label = label;
            this.tooltip = tooltip;
            this.min = min;
            this.max = max;
        }
    }
}
