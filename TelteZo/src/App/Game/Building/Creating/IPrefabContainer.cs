/*
 * Supplies prefab GameObjects: one chosen per BuildComponent argument, plus fixed prefabs for
 * spring threads and opponents.
 */
namespace TelteZo.App.Game.Building.Creating
{
    using TelteZo.Domain.Game.Building.Components.BaseTypes;
    using UnityEngine;

    public interface IPrefabContainer
    {
        GameObject GetPrefabForComponent(BuildComponent component);
        GameObject GetSpringThreadPrefab();
        GameObject GetOpponentPrefab();
    }
}
