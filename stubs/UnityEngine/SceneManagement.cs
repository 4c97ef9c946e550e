// Stand-in for the Unity engine: scenes, loaded by name or build index from what the host registers.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    internal sealed class SceneData
    {
        static int nextHandle;
        internal readonly string name;
        internal readonly int buildIndex;
        internal readonly int handle = ++nextHandle;

        internal SceneData(string name, int buildIndex)
        {
            this.name = name;
            this.buildIndex = buildIndex;
        }
    }

    public struct Scene
    {
        readonly SceneData data;

        internal Scene(SceneData data) { this.data = data; }

        public string name { get { return data == null ? null : data.name; } }
        public int buildIndex { get { return data == null ? -1 : data.buildIndex; } }
        public int handle { get { return data == null ? 0 : data.handle; } }
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return new Scene(Engine.ActiveScene()); }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex, LoadSceneMode.Single); }

        public static void LoadScene(string sceneName, LoadSceneMode mode) { Queue(Engine.FindScene(sceneName), sceneName, mode); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { Queue(Engine.FindScene(sceneBuildIndex), "#" + sceneBuildIndex, mode); }

        static void Queue(Engine.SceneDef def, string label, LoadSceneMode mode)
        {
            if (def == null)
            {
                Debug.LogError("Scene '" + label + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            Engine.QueueLoad(def, mode);
        }

        internal static void RaiseSceneLoaded(Scene scene, LoadSceneMode mode) { sceneLoaded?.Invoke(scene, mode); }

        internal static void ClearHandlers() { sceneLoaded = null; }
    }
}
