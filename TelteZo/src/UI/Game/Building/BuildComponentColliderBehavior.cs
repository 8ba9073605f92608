/*
 * Turns 2D trigger enter and exit callbacks on a building component's collider into events naming
 * the host and trigger objects. IsActive can mute the events.
 */
using System;
using TelteZo.App.Game.Building.Collisions;
using TelteZo.App.Game.Building.ComponentDetection;
using TelteZo.App.Shared.Extensions;
using UnityEngine;

namespace TelteZo.UI.Game.Building
{
    public class BuildComponentColliderBehavior : MonoBehaviour, IBuildComponentColliderBehavior
    {
        /// <summary>
        /// The same count applies to both the host side and the trigger side.
        /// </summary>
        public int ParentCount = 1;

        private bool _isActive = true;

        public event EventHandler<BuildComponentCollisionChangedEventArgs> TriggerEnter;

        public event EventHandler<BuildComponentCollisionChangedEventArgs> TriggerExit;

        public bool IsActive
        {
            get { return _isActive; }
            set { _isActive = value; }
        }

        protected void OnTriggerEnter2D(Collider2D other)
        {
            // When muted or unsubscribed, no event args are built.
            if (!IsActive || TriggerEnter == null) return;
            TriggerEnter(this, GetCollisionChangedEventArgs(other));
        }

        protected void OnTriggerExit2D(Collider2D other)
        {
            if (!IsActive || TriggerExit == null) return;
            TriggerExit(this, GetCollisionChangedEventArgs(other));
        }

        private BuildComponentCollisionChangedEventArgs GetCollisionChangedEventArgs(Collider2D other)
        {
            var hostObject = gameObject;
            var triggerObject = other.gameObject;

            // ParentObject is applied ParentCount times to both objects; with 0, the colliders'
            // own objects are reported.
            for (var i = 0; i < ParentCount; i++)
            {
                hostObject = hostObject.ParentObject();
                triggerObject = triggerObject.ParentObject();
            }

            return new BuildComponentCollisionChangedEventArgs(hostObject, triggerObject);
        }

    }
}
