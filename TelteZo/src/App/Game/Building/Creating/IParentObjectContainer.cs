/*
 * Supplies two GameObjects, a master parent and a component parent, through separate getters.
 */
namespace TelteZo.App.Game.Building.Creating
{
    using TelteZo.Domain.Game.Building.Components.BaseTypes;
    using UnityEngine;

    public interface IParentObjectContainer
    {
        GameObject GetMasterParentObject();
        GameObject GetComponentParentObject();
    }
}
