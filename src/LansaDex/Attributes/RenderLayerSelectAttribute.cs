using UnityEngine;

namespace LansaDex.Attributes
{
    /// <summary>
    /// Represents a field which holds the name of a render layer.
    /// </summary>
    public class RenderLayerSelectAttribute : PropertyAttribute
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
        /// Label-only form; the tooltip defaults to an empty string.
        /// </summary>
        public RenderLayerSelectAttribute(string label) : this(label, string.Empty)
        {
        }

        /// <summary>
        /// Creates a new instance of the <see cref="RenderLayerSelectAttribute"/>.
        /// </summary>
        /// <param name="label">The label of the property.</param>
        /// <param name="tooltip">The tooltip of the property.</param>
        public RenderLayerSelectAttribute(string label, string tooltip)
        {
            this.label = label;
            this.tooltip = tooltip;
        }
    }
}
