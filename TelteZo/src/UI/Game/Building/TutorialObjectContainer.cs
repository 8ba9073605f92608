/*
 * Gives the tutorial code the add-wheel button's transform and the finger prefab, both assigned in
 * the Inspector.
 */
using UnityEngine;
using TelteZo.App.Game.Building.Tutorial;

namespace TelteZo.UI.Game.Building
{
    public class TutorialObjectContainer : MonoBehaviour, ITutorialObjectContainer
    {
        public Transform AddWheelButtonTransform;
        public GameObject FingerObjectPrefab;
        public Transform GetAddWheelButtonTransform()
        {
            return AddWheelButtonTransform;
        }

        public GameObject GetFingerObjectPrefab()
        {
            return FingerObjectPrefab;
        }
    }
}
