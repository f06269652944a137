using System;
using UnityEngine;

namespace LansaDex.Attributes
{
    /// <summary>
    /// Represents a field which needs to be serialized, but should not be displayed in the inspector.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class PrivateSerializedAttribute : PropertyAttribute
    {
        /// <summary>
        /// The label of the property. This is the name which will be displayed in the Unity Inspector.
        /// </summary>
        public readonly string label;

        /// <summary>
        /// White space separated list of tags which can be filtered in the Event Log window. Primarily used for easier filtering of debugging output.
        /// </summary>
        public readonly string tags;

        /// <summary>
        /// Label-only form; tags default to an empty string, meaning no filter tags.
        /// </summary>
        public PrivateSerializedAttribute(string label) : this(label, string.Empty)
        {
        }

        /// <summary>
        /// Creates a new instance of the <see cref="PrivateSerializedAttribute"/>.
        /// </summary>
        /// <param name="tags">The white space separated list of tags to associate with this field. Filtering allows easier debugging output.</param>
        public PrivateSerializedAttribute(string label, string tags)
        {
            this.label = label;
            this.tags = tags;
        }
    }
}
