using System.Collections;
using TelteZo.App.Game.Driving.Finishing;
using TelteZo.CoreObjects.Divisioning;
using UnityEngine;

namespace TelteZo.App.Game.Driving.Stages
{
    /// <summary>
    /// Puts the selected division's background and stage into the scene. The stage prefab holds
    /// the goal (a component implementing IGoalDetector) and a child named "Start" where the
    /// driven rover is placed.
    /// </summary>
    public class StageLoader
    {
        public const string StartPointName = "Start";

        private readonly Division _division;

        public StageLoader(Division division)
        {
            _division = division;
        }

        public IGoalDetector GoalDetector { get; private set; }

        public Transform StartPoint { get; private set; }

        public void LoadBackground()
        {
            Object.Instantiate(Resources.Load<GameObject>("Prefabs/Stages/Background_" + _division.Id));
        }

        /// <summary>
        /// Runs as a coroutine; the stage is instantiated on the frame after the call, so the first
        /// frame of the scene is not held up by it.
        /// </summary>
        public IEnumerator BeginLoadStage()
        {
            var stagePrefab = Resources.Load<GameObject>("Prefabs/Stages/Stage_" + _division.Id);
            yield return null;

            var stage = Object.Instantiate(stagePrefab);
            GoalDetector = stage.GetComponentInChildren<IGoalDetector>();
            StartPoint = stage.transform.Find(StartPointName);
        }
    }
}
