/*
 * Gives tutorial code the add-wheel button's Transform and a finger object prefab.
 */
namespace TelteZo.App.Game.Building.Tutorial
{
    using UnityEngine;

    public interface ITutorialObjectContainer
    {
        Transform GetAddWheelButtonTransform();
        GameObject GetFingerObjectPrefab();
    }
}
