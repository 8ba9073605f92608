/*
 * Maps build components to the prefabs assigned in the Inspector, and also hands out the
 * spring-thread and opponent prefabs. GetPrefabForComponent tests the component's runtime type
 * against seven component types in a fixed order and returns the prefab of the first match.
 * Temporary connections get TemporaryBarPrefab rather than a bar prefab of their own.
 */
using System;
using UnityEngine;
using TelteZo.Domain.Game.Building.Components.BaseTypes;
using TelteZo.Domain.Game.Building.Creating.PivotConnections;
using TelteZo.App.Game.Building.Creating;
using Marvin  = TelteZo.Domain.Game.Building.Components.Marvin;
using Pivot = TelteZo.Domain.Game.Building.Components.Pivot;
using TemporaryPivotConnection = TelteZo.Domain.Game.Building.Components.TemporaryPivotConnection;
using SteelBar = TelteZo.Domain.Game.Building.Components.SteelBar;
using SpringBar = TelteZo.Domain.Game.Building.Components.SpringBar;
using TemporaryWheel = TelteZo.Domain.Game.Building.Components.TemporaryWheel;
using Wheel = TelteZo.Domain.Game.Building.Components.Wheel;

namespace TelteZo.UI.Game.Building
{
    public class PrefabContainer : MonoBehaviour, IPrefabContainer
    {
        public GameObject OpponentPrefab;
        public GameObject MarvinPrefab;
        public GameObject PivotPrefab;
        public GameObject SteelBarPrefab;
        public GameObject SpringBarPrefab;
        public GameObject WheelPrefab;
        public GameObject TemporaryWheelPrefab;
        public GameObject TemporaryBarPrefab;
        public GameObject SpringThreadPrefab;

        public GameObject GetSpringThreadPrefab()
        {
            return SpringThreadPrefab;
        }

        public GameObject GetOpponentPrefab()
        {
            return OpponentPrefab;
        }

        /// <summary>
        /// Tests run top to bottom and the first match wins, so a component matching several tests
        /// gets the earlier prefab. A null component or a component of any other type fails every
        /// test and ends in the ArgumentException.
        /// </summary>
        public GameObject GetPrefabForComponent(BuildComponent component)
        {
            if (component is Marvin)
            {
                return MarvinPrefab;
            }
            if (component is Pivot)
            {
                return PivotPrefab;
            }
            if (component is TemporaryPivotConnection)
            {
                return TemporaryBarPrefab;
            }
            if (component is SteelBar)
            {
                return SteelBarPrefab;
            }
            if (component is SpringBar)
            {
                return SpringBarPrefab;
            }
            if (component is TemporaryWheel)
            {
                return TemporaryWheelPrefab;
            }
            if (component is Wheel)
            {
                return WheelPrefab;
            }

            throw new ArgumentException("ComponentTypePrefab");
        }
    }
}
