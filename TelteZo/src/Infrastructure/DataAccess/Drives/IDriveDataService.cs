/*
 * Persists drive transforms per division: it loads the transform snapshots of the player's best
 * drive and saves the transforms of a given drive.
 */
using TelteZo.CoreObjects.Divisioning;
using TelteZo.CoreObjects.Drives;
using System.Collections.Generic;

namespace TelteZo.Infrastructure.DataAccess.Drives
{
    public interface IDriveDataService
    {
        List<TransformSnapshot> GetTransformsOfBestDriveOfPlayer(Division division);
        void SaveTransformsOfDrive(Drive drive, Division division);
    }
}
