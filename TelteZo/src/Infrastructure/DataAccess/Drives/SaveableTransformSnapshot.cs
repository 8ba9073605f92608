/*
 * Maps one transform snapshot to a user data row and back, adding the division id that
 * DriveDataService filters and deletes by.
 */
using SQLite;
using TelteZo.CoreObjects.Drives;

namespace TelteZo.Infrastructure.DataAccess.Drives
{
    /// <summary>
    /// A transform of the player's best drive in a division, as a row of the user data database.
    /// </summary>
    public class SaveableTransformSnapshot
    {
        /// <summary>
        /// Assigned by SQLite on insert and never carried into or out of a TransformSnapshot.
        /// </summary>
        [PrimaryKey]
        [AutoIncrement]
        public int Id { get; set; }

        /// <summary>
        /// Indexed because every read and every save selects rows by this column.
        /// </summary>
        [Indexed]
        public int DivisionId { get; set; }

        public double X { get; set; }

        public double Y { get; set; }

        public double ZRotation { get; set; }

        public double SecondsFromStart { get; set; }

        public static SaveableTransformSnapshot Create(TransformSnapshot transform, int divisionId)
        {
            return new SaveableTransformSnapshot
            {
                DivisionId = divisionId, X = transform.X, Y = transform.Y, ZRotation = transform.ZRotation, SecondsFromStart = transform.SecondsFromStart
            };
        }

        public TransformSnapshot ToTransformSnapshot()
        {
            return new TransformSnapshot { X = X, Y = Y, ZRotation = ZRotation, SecondsFromStart = SecondsFromStart };
        }
    }
}
