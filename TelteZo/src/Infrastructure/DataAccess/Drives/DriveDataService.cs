/*
 * Stores transform snapshots of a drive in the user data database, keyed by division id. Every
 * call first makes sure the snapshot table exists. Saving deletes a division's rows and inserts
 * the new drive's rows in one transaction. Reading returns a division's rows ordered by seconds
 * from start.
 */
using System.Collections.Generic;
using System.Linq;
using SQLite;
using TelteZo.CoreObjects.Divisioning;
using TelteZo.CoreObjects.Drives;
using TelteZo.Infrastructure.DataAccess.Common;

namespace TelteZo.Infrastructure.DataAccess.Drives
{
    /// <summary>
    /// Keeps the transforms of one drive per division: saving a drive replaces those before it.
    /// </summary>
    public class DriveDataService : UserDataDbDataServiceBase, IDriveDataService
    {
        public DriveDataService(IDatabasePathProvider databasePathProvider)
            : base(databasePathProvider)
        {
        }

        /// <summary>
        /// In time order; empty when none are saved.
        /// </summary>
        public List<TransformSnapshot> GetTransformsOfBestDriveOfPlayer(Division division)
        {
            CreateTableIfNotExists();
            // Copied into a local, so the query expression compares the column against a plain int
            // value.
            var divisionId = division.Id;
            return CurrentConnection.Table<SaveableTransformSnapshot>().Where(t => t.DivisionId == divisionId)
                .OrderBy(t => t.SecondsFromStart).ToList().Select(t => t.ToTransformSnapshot()).ToList();
        }

        public void SaveTransformsOfDrive(Drive drive, Division division)
        {
            CreateTableIfNotExists();
            var divisionId = division.Id;
            CurrentConnection.RunInTransaction(() =>
            {
                CurrentConnection.Table<SaveableTransformSnapshot>().Delete(t => t.DivisionId == divisionId);
                // False skips a transaction of its own for the insert, since the whole save
                // already runs inside one.
                CurrentConnection.InsertAll(drive.Transforms.Select(t => SaveableTransformSnapshot.Create(t, divisionId)), false);
            });
        }

        private void CreateTableIfNotExists()
        {
            // Creates the table from the class's attributes, including the auto-increment key and
            // the division index; existing rows stay.
            CurrentConnection.CreateTable<SaveableTransformSnapshot>(CreateFlags.None);
        }
    }
}
