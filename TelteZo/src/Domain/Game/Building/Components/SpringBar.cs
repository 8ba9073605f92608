/*
 * A bar of spring material; PivotConnection supplies all its behaviour.
 */
using TelteZo.Domain.Game.Building.Components.BaseTypes;

namespace TelteZo.Domain.Game.Building.Components
{
    public class SpringBar : PivotConnection
    {
        public SpringBar(Pivot start, Pivot end) : base(start, end) { }
    }
}
