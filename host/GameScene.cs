using System;
using System.Collections.Generic;
using TelteZo.App.Shared.Scenes;

namespace TelteZo.Host
{
    /// <summary>
    /// The game scene as its scene file holds it: GameLauncher with the components it gets, its
    /// inspector references and the screens; and the host commands only this scene answers (what
    /// the engine's physics would report).
    /// </summary>
    public static class GameScene
    {
        public const string Name = SceneSwitcher.GameSceneName;

        public static void Build()
        {
            Console.WriteLine("game scene not built yet");
        }

        public static IDictionary<string, Action<string[]>> Commands(HostSession session)
        {
            return new Dictionary<string, Action<string[]>>
            {
                ["goal"] = args => Console.WriteLine("goal: game scene not built yet"),
                ["hit"] = args => Console.WriteLine("hit: game scene not built yet"),
            };
        }
    }
}
