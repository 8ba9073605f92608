using System;
using System.Collections;
using TelteZo.App.Game.Common.ModeSwitching;
using TelteZo.App.Shared.Coroutines;
using TelteZo.App.Shared.Scenes;
using TelteZo.CoreObjects.Players;
using UnityEngine;

namespace TelteZo.App.Shared.DivisionSharing
{
    /// <summary>
    /// When the share of the player's division comes while the game scene is open, the scene goes
    /// back to the main menu (once any drive is over), which loads the shared divisions and tells
    /// the player what changed.
    /// </summary>
    public class GameSceneDivisionSharingHandler
    {
        private readonly Player _player;
        private readonly GameModeSwitcher _gameModeSwitcher;
        private readonly SceneSwitcher _sceneSwitcher;

        public GameSceneDivisionSharingHandler(Player player, GameModeSwitcher gameModeSwitcher, SceneSwitcher sceneSwitcher, ICoroutiner coroutiner)
        {
            _player = player;
            _gameModeSwitcher = gameModeSwitcher;
            _sceneSwitcher = sceneSwitcher;

            coroutiner.StartCoroutine(WaitForShare());
        }

        private bool ShareReached
        {
            get { return _player.Division != null && DateTime.UtcNow >= _player.Division.NextShareTime; }
        }

        /// <summary>
        /// Only a share that comes while the scene is open counts; a share time already past at the
        /// start (as the unknown one of an offline division) never does.
        /// </summary>
        private IEnumerator WaitForShare()
        {
            if (ShareReached) yield break;

            yield return new WaitUntil(() => ShareReached && !_gameModeSwitcher.IsDriving);

            _sceneSwitcher.SwitchToMainMenuScene();
        }
    }
}
