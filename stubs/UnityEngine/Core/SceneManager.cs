// Stand-in for the game engine (UnityEngine): SceneManagement (SceneManager, Scene).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    internal class SceneData
    {
        internal string name;
        internal int index;
        internal Action build;
        internal bool loaded;
    }

    public struct Scene
    {
        readonly SceneData d;
        internal Scene(SceneData d) { this.d = d; }
        public string name => d?.name;
    }

    public static class SceneManager
    {
        static readonly List<SceneData> scenes = new List<SceneData>();
        internal static readonly SceneData ddol = new SceneData { name = "DontDestroyOnLoad", index = -1, loaded = true };
        internal static SceneData active = Untitled();
        static SceneData Untitled() => new SceneData { name = "", index = -1, loaded = true };
        internal static void Clear() { scenes.Clear(); active = Untitled(); }

        public static void AddScene(string name, Action build) => scenes.Add(new SceneData { name = name, index = scenes.Count, build = build });
        public static Scene GetActiveScene() => new Scene(active);
        public static void LoadScene(string sceneName)
        {
            // Matches the exact scene name only; Unity also accepts the scene's path here.
            var s = scenes.FirstOrDefault(x => x.name == sceneName);
            if (s == null) Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
            else Engine.LoadScene(s);
        }
        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= scenes.Count) Debug.LogError("Cannot load scene: Invalid scene with build index: " + sceneBuildIndex);
            else Engine.LoadScene(scenes[sceneBuildIndex]);
        }
    }
}
