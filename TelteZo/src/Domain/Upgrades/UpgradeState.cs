/*
 * An upgrade is either Ready or in the middle of Upgrading.
 */
using UnityEngine;

namespace TelteZo.Domain.Upgrades
{
    public enum UpgradeState
    {
        Ready,
        Upgrading
    }
}
