/*
 * Mirrors the build repository in Unity objects. For each added part it instantiates the prefab
 * under the component parent, scales it and sets its draw order. It then records the part in a
 * dictionary and subscribes to the part's moves and to its colliders' trigger events. On removal
 * it unsubscribes, forgets and destroys the object. A selection change moves the selector
 * highlight from the previous part to the new one. Triggers raised by a temporary part's colliders
 * light the part they touch, and turn it off again on exit unless that part is selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelteZo.App.Game.Building.Collisions;
using TelteZo.App.Game.Building.ComponentDetection;
using TelteZo.App.Game.Building.Creating;
using TelteZo.App.Game.Building.ItemSelecting;
using TelteZo.Domain.Game.Building.Components.BaseTypes;
using TelteZo.Domain.Game.Building.Repositories;
using TelteZo.Domain.Game.Building.Selecting;
using UnityEngine;
using Object = UnityEngine.Object;

namespace TelteZo.App.Game.Building.Rendering
{
    /// <summary>
    /// Keeps one object a part of the build, under the component parent object whose local
    /// coordinates are the build area's: created from the part's prefab, moved and stretched with
    /// it, destroyed with it. The selected part, and a part under a temporary one, show their
    /// selector.
    /// </summary>
    public class BuildComponentListener
    {
        private readonly IPrefabContainer _prefabContainer;
        private readonly IParentObjectContainer _parentObjectContainer;
        private readonly IBuildComponentScaleProvider _scaleProvider;
        private readonly LayerOptimizer _layerOptimizer;
        private readonly ComponentSelection _componentSelection;
        /// <summary>
        /// The only map between parts and their objects. ComponentOf searches it by value, which is
        /// a linear scan.
        /// </summary>
        private readonly Dictionary<BuildComponent, GameObject> _componentObjects = new Dictionary<BuildComponent, GameObject>();
        /// <summary>
        /// The selection shown last, kept so its selector can be switched off when the selection
        /// changes.
        /// </summary>
        private BuildComponent _selected;

        public BuildComponentListener(BuildComponentRepository repository,
            IPrefabContainer prefabContainer,
            IParentObjectContainer parentObjectContainer,
            IBuildComponentScaleProvider scaleProvider,
            LayerOptimizer layerOptimizer,
            ComponentSelection componentSelection)
        {
            _prefabContainer = prefabContainer;
            _parentObjectContainer = parentObjectContainer;
            _scaleProvider = scaleProvider;
            _layerOptimizer = layerOptimizer;
            _componentSelection = componentSelection;

            // Only parts added after these subscriptions get an object.
            repository.ComponentAdded += OnComponentAdded;
            repository.ComponentRemoved += OnComponentRemoved;
            componentSelection.SelectionChanged += OnSelectionChanged;
        }

        private void OnComponentAdded(object sender, BuildComponentEventArgs e)
        {
            var component = e.Component;
            var prefab = _prefabContainer.GetPrefabForComponent(component);
            var componentObject = Object.Instantiate(prefab, _parentObjectContainer.GetComponentParentObject().transform);
            // With BuildComponentScaleProvider, a parent lossy x scale of 0.5 gives a factor of 2.
            // A prefab scale of 1 then becomes 2 locally, and the part keeps its prefab size in
            // the world.
            componentObject.transform.localScale = prefab.transform.localScale * _scaleProvider.ScaleFactorOfComponents;
            _layerOptimizer.OptimizeLayer(componentObject, component);
            _componentObjects[component] = componentObject;

            // The true argument includes inactive children, so their colliders report triggers
            // too.
            foreach (var colliderBehavior in componentObject.GetComponentsInChildren<IBuildComponentColliderBehavior>(true))
            {
                colliderBehavior.TriggerEnter += OnTriggerEnter;
                colliderBehavior.TriggerExit += OnTriggerExit;
            }

            // Subscribed after the object is recorded, so every move finds the object. Place runs
            // once now because no move has fired yet.
            component.PositionChanged += OnComponentPositionChanged;
            Place(component, componentObject);
        }

        private void OnComponentRemoved(object sender, BuildComponentEventArgs e)
        {
            GameObject componentObject;
            // A part with no recorded object is ignored.
            if (!_componentObjects.TryGetValue(e.Component, out componentObject)) return;

            // Unsubscribing first means the removed part no longer calls back here.
            e.Component.PositionChanged -= OnComponentPositionChanged;
            _componentObjects.Remove(e.Component);
            Object.Destroy(componentObject);
        }

        private void OnComponentPositionChanged(object sender, EventArgs e)
        {
            var component = (BuildComponent)sender;
            GameObject componentObject;
            if (_componentObjects.TryGetValue(component, out componentObject))
            {
                Place(component, componentObject);
            }
        }

        /// <summary>
        /// A bar's prefab is one unit long along x: it is turned towards its end pivot and
        /// stretched to its length.
        /// </summary>
        private static void Place(BuildComponent component, GameObject componentObject)
        {
            var transform = componentObject.transform;
            // Keeps the object's local z, so only x and y follow the part.
            transform.localPosition = new Vector3((float)component.Position.X, (float)component.Position.Y, transform.localPosition.z);

            var bar = component as PivotConnection;
            if (bar == null) return;

            // Example: start (0,0) and end (0,2) give the direction (0,2) and an angle of 90
            // degrees. The x scale is then set to bar.Length alone, which replaces the factor
            // applied on creation; y and z keep it.
            var direction = bar.End.Position - bar.Start.Position;
            transform.localRotation = Quaternion.Euler(0, 0, (float)(Math.Atan2(direction.Y, direction.X) * 180 / Math.PI));
            transform.localScale = new Vector3((float)bar.Length, transform.localScale.y, transform.localScale.z);
        }

        private void OnSelectionChanged(object sender, EventArgs e)
        {
            // The previous selection is null on the first change, and SetSelectorOn ignores null.
            SetSelectorOn(_selected, false);
            _selected = _componentSelection.Selected;
            SetSelectorOn(_selected, true);
        }

        private void OnTriggerEnter(object sender, BuildComponentCollisionChangedEventArgs e)
        {
            // Only triggers hosted by a temporary part light the part they touch.
            if (IsTemporary(e.HostObject)) SetSelectorOn(ComponentOf(e.TriggerObject), true);
        }

        private void OnTriggerExit(object sender, BuildComponentCollisionChangedEventArgs e)
        {
            var component = ComponentOf(e.TriggerObject);
            // The selected part keeps its highlight when a temporary part leaves it.
            if (IsTemporary(e.HostObject) && component != _selected) SetSelectorOn(component, false);
        }

        private bool IsTemporary(GameObject componentObject)
        {
            var component = ComponentOf(componentObject);
            return component != null && component.IsTemporary;
        }

        private BuildComponent ComponentOf(GameObject componentObject)
        {
            // An object not in the dictionary gives the default pair, whose key is null.
            return _componentObjects.FirstOrDefault(pair => pair.Value == componentObject).Key;
        }

        private void SetSelectorOn(BuildComponent component, bool on)
        {
            GameObject componentObject;
            if (component == null || !_componentObjects.TryGetValue(component, out componentObject)) return;

            // The search includes inactive children. A prefab without a selector is left as it is.
            var selector = componentObject.GetComponentInChildren<ISelectorComponent>(true);
            if (selector == null) return;
            if (on)
            {
                selector.ConstantOnImmediate(Color.white);
            }
            else
            {
                selector.ConstantOffImmediate();
            }
        }
    }
}
