// Stand-in for the Unity engine: video playback state (nothing is decoded or drawn).
namespace UnityEngine.Video
{
    public sealed class VideoClip : Object
    {
        public uint width { get; private set; }
        public uint height { get; private set; }
        public double length { get; private set; }

        /// <summary>
        /// A clip of the given size, as the host registers a placeholder for a missing video.
        /// </summary>
        public VideoClip(string name, uint width, uint height, double length)
        {
            this.name = name;
            this.width = width;
            this.height = height;
            this.length = length;
        }
    }

    public sealed class VideoPlayer : Behaviour
    {
        public VideoClip clip;
        public bool waitForFirstFrame;
        public RenderTexture targetTexture;

        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
    }
}
