/*
 * Exposes the two scene parent objects assigned in the Inspector through IParentObjectContainer,
 * without any further logic.
 */
using UnityEngine;
using TelteZo.App.Game.Building.Creating;

namespace TelteZo.UI.Game.Building
{
    public class ParentObjectContainer : MonoBehaviour, IParentObjectContainer
    {
        public GameObject MasterParentObject;
        public GameObject ComponentParentObject;

        public GameObject GetMasterParentObject()
        {
            return MasterParentObject;
        }

        public GameObject GetComponentParentObject()
        {
            return ComponentParentObject;
        }
    }
}
