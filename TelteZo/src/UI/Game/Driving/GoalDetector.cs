namespace TelteZo.UI.Game.Driving
{
	using System;
	using App.Game.Driving.Finishing;
	using UnityEngine;

	/// <summary>
	/// On the goal's trigger collider in a stage: raises GoalTriggered when any collider enters it.
	/// </summary>
	public class GoalDetector : MonoBehaviour, IGoalDetector
	{
		public event EventHandler GoalTriggered = delegate { };

		private void OnTriggerEnter2D(Collider2D other)
		{
			GoalTriggered(this, EventArgs.Empty);
		}
	}
}
