using System;
using UnityEngine;

namespace TelteZo.App.Game.Building.Collisions
{
    /// <summary>
    /// The objects of the two build parts whose colliders met or parted.
    /// </summary>
    public class BuildComponentCollisionChangedEventArgs : EventArgs
    {
        public BuildComponentCollisionChangedEventArgs(GameObject hostObject, GameObject triggerObject)
        {
            HostObject = hostObject;
            TriggerObject = triggerObject;
        }

        public GameObject HostObject { get; private set; }

        public GameObject TriggerObject { get; private set; }
    }
}
