/*
 * Event data carrying the connection material chosen on the building screen. It is set once in the
 * constructor and is read-only afterwards.
 */
using System;
using TelteZo.Domain.Game.Building.Creating.PivotConnections;

namespace TelteZo.App.Game.Building
{
    public class SelectedConnectionMaterialChangedEventArgs : EventArgs
    {
        public SelectedConnectionMaterialChangedEventArgs(ConnectionMaterial connectionMaterial)
        {
            ConnectionMaterial = connectionMaterial;
        }

        public ConnectionMaterial ConnectionMaterial { get; private set; }
    }
}
