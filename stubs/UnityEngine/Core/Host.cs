// The stand-in's OWN host-facing API (not Unity's): scenes, prefabs, frames, input, paths, log and quit events, object lookup.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class Host
    {
        public static event Action<string> LogMessage;
        public static event Action Quit;
        public static bool HasQuit { get { return Engine.hasQuit; } }
        internal static void RaiseLog(string line) { LogMessage?.Invoke(line); }
        internal static void RaiseQuit() { Quit?.Invoke(); }

        public static void RegisterScene(string name, int buildIndex, Action build) { Engine.scenes[name] = new KeyValuePair<int, Action>(buildIndex, build); }
        public static void LoadScene(string name) { Engine.LoadNow(name); }
        public static GameObject MakePrefab(GameObject go) { Engine.MakePrefab(go); return go; }
        public static void RegisterPrefab(string name, GameObject prefab)
        {
            if (!prefab.prefab) Engine.MakePrefab(prefab);
            Resources.assets[name] = prefab;
        }

        public static void Frame() { Engine.Frame(); }
        public static void Wait(float seconds) { for (int i = (int)Math.Round(seconds * 60f); i > 0 && !HasQuit; i--) Engine.Frame(); }

        public static void SetKey(KeyCode key, bool down) { Input.Set(Input.held, Input.down, Input.up, key, down); }
        public static void SetMouseButton(int button, bool down) { Input.Set(Input.mHeld, Input.mDown, Input.mUp, button, down); }
        public static void SetMousePosition(Vector3 p) { Input.mousePosition = p; }

        public static void SetDataPath(string path) { Application.dataPath = path; }
        public static void SetPersistentDataPath(string path) { Application.persistent = path; }
        public static void SetVersion(string version) { Application.version = version; }

        public static IEnumerable<GameObject> AllObjects(bool includeInactive) { return Engine.Objects(includeInactive); }
        public static string PathOf(GameObject go)
        {
            var s = go.name;
            for (var t = go.transform.parent; t != null; t = t.parent) s = t.gameObject.name + "/" + s;
            return s;
        }
        public static GameObject FindPath(string path, int index = 0)
        {
            return Engine.Objects(true).Where(g => PathOf(g) == path).ElementAtOrDefault(index);
        }
    }
}
