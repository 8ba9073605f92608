// Stand-in for the Unity engine's scene manager (plain, no rendering/physics): scenes are builders the host registers.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public partial struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static partial class SceneManager
    {
        private static readonly List<(string Name, Action Builder)> _scenes = new List<(string, Action)>();
        private static Scene _active = new Scene { name = "", buildIndex = -1 };

        public static void Register(string name, Action builder)
        {
            var index = _scenes.FindIndex(s => s.Name == name);
            if (index >= 0) _scenes[index] = (name, builder);
            else _scenes.Add((name, builder));
        }

        public static Scene GetActiveScene() => _active;

        public static void LoadScene(string sceneName) => LoadScene(_scenes.FindIndex(s => s.Name == sceneName), sceneName);
        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, sceneBuildIndex.ToString());

        private static void LoadScene(int index, string asked)
        {
            // Throws for an unknown scene, whereas Unity logs an error and loads nothing.
            if (index < 0 || index >= _scenes.Count) throw new ArgumentException($"Scene '{asked}' couldn't be loaded because it has not been registered.");
            var scene = _scenes[index];
            EngineLoop.RequestSceneLoad(() =>
            {
                _active = new Scene { name = scene.Name, buildIndex = index };
                scene.Builder();
            });
        }

        internal static void ResetState()
        {
            _scenes.Clear();
            _active = new Scene { name = "", buildIndex = -1 };
        }
    }
}
