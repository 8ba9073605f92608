/*
 * When the repository has no wheel, shows a finger object under the add-wheel button and starts
 * listening for added parts. When a permanent wheel arrives, it unsubscribes and destroys the
 * finger.
 */
using TelteZo.Domain.Game.Building.Components;
using TelteZo.Domain.Game.Building.Repositories;
using UnityEngine;

namespace TelteZo.App.Game.Building.Tutorial
{
    /// <summary>
    /// Points a finger at the add-wheel button while the rover has no wheel; the first wheel
    /// built takes it away.
    /// </summary>
    public class TutorialExecuter
    {
        private readonly ITutorialObjectContainer _tutorialObjectContainer;
        private readonly BuildComponentRepository _repository;
        private GameObject _finger;

        public TutorialExecuter(ITutorialObjectContainer tutorialObjectContainer, BuildComponentRepository repository)
        {
            _tutorialObjectContainer = tutorialObjectContainer;
            _repository = repository;
        }

        public void StartWheelTutorialIfNeeded()
        {
            // When a wheel already exists, nothing is created and nothing is subscribed.
            if (_repository.WheelCount > 0) return;

            _finger = Object.Instantiate(_tutorialObjectContainer.GetFingerObjectPrefab(), _tutorialObjectContainer.GetAddWheelButtonTransform());
            _repository.ComponentAdded += OnComponentAdded;
        }

        private void OnComponentAdded(object sender, BuildComponentEventArgs e)
        {
            // Temporary parts and parts other than wheels leave the finger in place.
            if (!(e.Component is Wheel) || e.Component.IsTemporary) return;

            // Unsubscribing first means later wheels do not reach the destroyed finger again.
            _repository.ComponentAdded -= OnComponentAdded;
            Object.Destroy(_finger);
        }
    }
}
