/*
 * Applies the chosen sorting layer name and sorting order to this object's renderer, or to its
 * particle system's renderer, once in Start. ExecuteInEditMode makes this also run in the editor.
 */
using UnityEngine;
using LansaDex.Attributes;

namespace LansaDex.Utility
{
    [ExecuteInEditMode]
    public class RendererSorter : MonoBehaviour
	{
        [RenderLayerSelect("Render Layer")]
        public string renderLayer = string.Empty;
        public int sortingOrder = 0;
        public bool isParticleSystem = false;

        void Start()
        {
            if(!isParticleSystem)
            {
                this.renderer.sortingLayerName = renderLayer;
                this.renderer.sortingOrder = sortingOrder;
            }
            else
            {
                this.particleSystem.renderer.sortingLayerName = renderLayer;
                this.particleSystem.renderer.sortingOrder = sortingOrder;
            }
        }
    }
}
