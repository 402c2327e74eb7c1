// Stand-in for UnityEngine.SceneManagement: one active scene, built by the start's SceneBuilder on LoadScene.
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        readonly string _name;
        internal Scene(string name) { _name = name; }

        public string name => _name;

        public GameObject[] GetRootGameObjects()
        {
            var roots = new List<GameObject>();
            foreach (GameObject g in Player.roots) if (g.scene == this) roots.Add(g);
            return roots.ToArray();
        }

        public static bool operator ==(Scene a, Scene b) => a._name == b._name;
        public static bool operator !=(Scene a, Scene b) => a._name != b._name;
        public override bool Equals(object o) => o is Scene s && s == this;
        public override int GetHashCode() => _name?.GetHashCode() ?? 0;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene(Player.scene);

        // As in Unity, the scene changes at the end of the frame, not during the call.
        public static void LoadScene(string sceneName) => Player.pendingScene = sceneName;
    }
}
