/*
 * Decides whether a given wheel may be attached to a given pivot.
 */
using TelteZo.Domain.Game.Building.Components;
using UnityEngine;

namespace TelteZo.Domain.Game.Building.Creating.Wheels
{
    public interface INewWheelPositionValidator
    {
        bool WheelCanBeAttachedToPivot(Wheel wheel, Pivot pivot);
    }
}
