// Stand-in for the Unity engine: Resources, the assets the build ships by path. The host registers
// them: the prefabs it builds, and blank placeholders for the art the project lacks.
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal int readyFrame;
        public bool isDone { get { return Time.frameCount >= readyFrame; } }
        public float progress { get { return isDone ? 1f : 0f; } }
    }

    /// <summary>
    /// An asynchronous load; it is done in the next frame.
    /// </summary>
    public sealed class ResourceRequest : AsyncOperation
    {
        readonly Object loaded;

        internal ResourceRequest(Object loaded)
        {
            this.loaded = loaded;
            readyFrame = Time.frameCount + 1;
        }

        public Object asset { get { return isDone ? loaded : null; } }
    }

    public static class Resources
    {
        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            return Engine.resources.TryGetValue(path, out Object asset) && asset != null && systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
        }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static ResourceRequest LoadAsync(string path) { return new ResourceRequest(Load(path)); }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return new ResourceRequest(Load(path, typeof(T))); }
    }
}
