/*
 * Two pivot connection materials; Steel is value 0 and so the default.
 */
namespace TelteZo.Domain.Game.Building.Creating.PivotConnections
{
    public enum ConnectionMaterial
    {
        Steel,
        Spring
    }
}
