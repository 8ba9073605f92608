namespace TelteZo.Domain.Game.Building.Positioning.Dragging.Snapping.Grid
{
    /// <summary>
    /// The size of one grid cell in the build area's units; the grid starts switched off.
    /// </summary>
    public class BuildingGrid : IBuildingGrid
    {
        public int Height => 40;


        public bool IsEnabled { get; set; }


        public int Width => 40;
    }
}
