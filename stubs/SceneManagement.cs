// Stand-in for UnityEngine.SceneManagement: scenes are built in code by builders that the host registers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;

        /// <summary>The root objects in hierarchy order, those kept across loads included.</summary>
        public GameObject[] GetRootGameObjects() { return GameObject.Roots.ToArray(); }
    }

    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        private static string activeScene;

        /// <summary>The host's builder of a scene: it creates the scene's objects, as the editor's scene file would.</summary>
        public static void Register(string name, Action builder) { builders[name] = builder; }

        public static Scene GetActiveScene() { return new Scene { name = activeScene }; }

        /// <summary>Loads the scene at the start of the next frame.</summary>
        public static void LoadScene(string name) { FrameLoop.PendingScene = name; }

        internal static void Load(string name)
        {
            foreach (var root in GameObject.Roots.Where(r => !r.kept).ToList()) root.DestroyTree();
            var kept = GameObject.Roots.ToList();
            activeScene = name;
            builders[name]();
            foreach (var root in GameObject.Roots.Except(kept).ToList())
                if (root.activeInHierarchy) FrameLoop.Activate(root);
        }
    }
}
