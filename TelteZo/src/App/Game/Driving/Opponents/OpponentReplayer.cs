using System.Collections.Generic;
using System.Linq;
using TelteZo.App.Game.Building.Creating;
using TelteZo.CoreObjects.Drives;
using UnityEngine;

namespace TelteZo.App.Game.Driving.Opponents
{
    /// <summary>
    /// Shows recorded drives as opponent objects that move along their snapshots with the drive's
    /// time, and ranks the player among them.
    /// </summary>
    public class OpponentReplayer
    {
        private readonly IPrefabContainer _prefabContainer;
        private readonly List<ReplayedDrive> _replayedDrives = new List<ReplayedDrive>();

        public OpponentReplayer(IPrefabContainer prefabContainer)
        {
            _prefabContainer = prefabContainer;
        }

        public void Spawn(IEnumerable<Drive> drives)
        {
            Clear();
            foreach (var drive in drives)
            {
                var opponentObject = Object.Instantiate(_prefabContainer.GetOpponentPrefab());
                // Snapshots may arrive in any order; the replay needs them by time.
                var snapshots = drive.Transforms.OrderBy(t => t.SecondsFromStart).ToList();
                _replayedDrives.Add(new ReplayedDrive { Drive = drive, Snapshots = snapshots, Object = opponentObject });
            }
            MoveTo(0);
        }

        public void MoveTo(double secondsFromStart)
        {
            foreach (var replayedDrive in _replayedDrives.Where(d => d.Snapshots.Count > 0))
            {
                var transform = replayedDrive.Object.transform;
                transform.position = GetPosition(replayedDrive.Snapshots, secondsFromStart, out var zRotation);
                transform.rotation = Quaternion.Euler(0, 0, zRotation);
            }
        }

        /// <summary>
        /// 1 plus the opponents that have already finished or are further to the right than the
        /// player at this time.
        /// </summary>
        public int GetRanking(float playerX, double secondsFromStart)
        {
            return 1 + _replayedDrives.Count(d => secondsFromStart >= d.Drive.ElapsedTime.TotalSeconds
                || d.Snapshots.Count > 0 && d.Object.transform.position.x > playerX);
        }

        public void Clear()
        {
            _replayedDrives.ForEach(d => Object.Destroy(d.Object));
            _replayedDrives.Clear();
        }

        /// <summary>
        /// Interpolated between the two snapshots around the time; before the first and after the
        /// last snapshot the opponent stands at that snapshot.
        /// </summary>
        private static Vector3 GetPosition(IList<TransformSnapshot> orderedSnapshots, double secondsFromStart, out float zRotation)
        {
            var next = orderedSnapshots.FirstOrDefault(s => s.SecondsFromStart >= secondsFromStart) ?? orderedSnapshots.Last();
            var index = orderedSnapshots.IndexOf(next);
            var previous = index > 0 ? orderedSnapshots[index - 1] : next;

            var span = next.SecondsFromStart - previous.SecondsFromStart;
            var ratio = span > 0 ? (float)((secondsFromStart - previous.SecondsFromStart) / span) : 1f;
            // The rotation turns the shorter way round, so 350 to 10 degrees passes through 0.
            var turn = Mathf.Repeat((float)(next.ZRotation - previous.ZRotation) + 180f, 360f) - 180f;
            zRotation = (float)previous.ZRotation + turn * ratio;
            return Vector3.Lerp(new Vector3((float)previous.X, (float)previous.Y, 0), new Vector3((float)next.X, (float)next.Y, 0), ratio);
        }

        private class ReplayedDrive
        {
            public Drive Drive;
            public List<TransformSnapshot> Snapshots;
            public GameObject Object;
        }
    }
}
