using System.Collections.Generic;
using TelteZo.Domain.Game.Building.Components;
using TelteZo.Domain.Game.Building.Components.BaseTypes;
using UnityEngine;

namespace TelteZo.App.Game.Building.Creating
{
    /// <summary>
    /// Draws the parts in the order the build reads: the layers given are those of Marvin and the
    /// pivots, of the bars and of the wheels, so bar ends hide under pivots and wheels lie on top.
    /// </summary>
    public class LayerOptimizer
    {
        private readonly List<int> _layers;

        public LayerOptimizer(List<int> layers)
        {
            _layers = layers;
        }

        public void OptimizeLayer(GameObject componentObject, BuildComponent component)
        {
            var layer = _layers[component is PivotConnection ? 1 : component is Wheel ? 2 : 0];
            foreach (var renderer in componentObject.GetComponentsInChildren<Renderer>(true))
            {
                renderer.sortingOrder = layer;
            }
        }
    }
}
