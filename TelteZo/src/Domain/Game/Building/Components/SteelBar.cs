/*
 * A bar of steel material; PivotConnection supplies all its behaviour.
 */
using TelteZo.Domain.Game.Building.Components.BaseTypes;

namespace TelteZo.Domain.Game.Building.Components
{
    public class SteelBar : PivotConnection
    {
        public SteelBar(Pivot start, Pivot end) : base(start, end) { }
    }
}
