using System.Collections.Generic;
using TelteZo.CoreObjects.Drives;
using UnityEngine;

namespace TelteZo.App.Game.Driving.Recording
{
    /// <summary>
    /// Takes snapshots of the driven rover's Marvin at most every Interval seconds, in time order,
    /// so the drive can be replayed as an opponent later.
    /// </summary>
    public class DriveRecorder
    {
        public const double Interval = 0.1;

        private Transform _target;

        public List<TransformSnapshot> Snapshots { get; private set; } = new List<TransformSnapshot>();

        public void Begin(Transform target)
        {
            _target = target;
            Snapshots = new List<TransformSnapshot>();
            Take(0);
        }

        public void Record(double secondsFromStart)
        {
            if (secondsFromStart - Snapshots[Snapshots.Count - 1].SecondsFromStart < Interval) return;

            Take(secondsFromStart);
        }

        /// <summary>
        /// The last snapshot is taken whatever the interval, so a replay ends where the drive ended.
        /// </summary>
        public void End(double secondsFromStart)
        {
            if (_target != null && secondsFromStart > Snapshots[Snapshots.Count - 1].SecondsFromStart)
            {
                Take(secondsFromStart);
            }
            _target = null;
        }

        private void Take(double secondsFromStart)
        {
            var position = _target.position;
            Snapshots.Add(new TransformSnapshot
            {
                X = position.x,
                Y = position.y,
                ZRotation = _target.eulerAngles.z,
                SecondsFromStart = secondsFromStart
            });
        }
    }
}
