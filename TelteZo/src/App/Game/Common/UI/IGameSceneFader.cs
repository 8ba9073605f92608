/*
 * Fades into the game scene, with two optional callbacks that default to null.
 */
namespace TelteZo.App.Game.Common.UI
{
    using System;

    public interface IGameSceneFader
    {
        void FadeAndShowGameScene(Action callbackAfterFade = null, Action callbackAfterShow = null);
    }
}
