// Stand-in for UnityEngine.SceneManagement (Unity engine API): Scene and SceneManager over the host's registered scenes.

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }
        public string name { get; }
        public int buildIndex { get; }
    }

    public static class SceneManager
    {
        public static event UnityEngine.Events.UnityAction<Scene, Scene> activeSceneChanged;
        public static Scene GetActiveScene() { return Engine.activeScene; }
        public static void LoadScene(string sceneName) { Engine.RequestLoad(sceneName, -1); }
        public static void LoadScene(int sceneBuildIndex) { Engine.RequestLoad(null, sceneBuildIndex); }
        internal static void RaiseChanged(Scene old, Scene now) { activeSceneChanged?.Invoke(old, now); }
    }
}

namespace UnityEngine.Events
{
    // The two-argument UnityAction that SceneManager.activeSceneChanged carries.
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}
