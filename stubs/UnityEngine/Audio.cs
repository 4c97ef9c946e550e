// Stand-in for the Unity engine: audio. A source keeps its clip, volume, pitch and mute, and its
// playback time runs while it plays (in real time, as audio does), ending or looping at the clip's end.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool mute;
        public bool loop;

        /// <summary>
        /// The stand-in's record of the last one-shot played and how many have played.
        /// </summary>
        public AudioClip lastOneShot;
        public float lastOneShotVolume;
        public int oneShotCount;

        bool playing;
        bool paused;
        float position;

        public bool isPlaying { get { return playing && !paused; } }

        public float time
        {
            get { return position; }
            set { position = clip == null ? 0f : Mathf.Clamp(value, 0f, clip.length); }
        }

        public void Play()
        {
            if (!paused) position = 0f;
            playing = clip != null;
            paused = false;
        }

        public void Stop() { playing = paused = false; position = 0f; }
        public void Pause() { if (playing) paused = true; }
        public void UnPause() { paused = false; }

        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) return;
            lastOneShot = clip;
            lastOneShotVolume = volumeScale;
            oneShotCount++;
        }

        internal void Advance(float seconds)
        {
            if (!enabled || !isPlaying) return;
            position += seconds * Mathf.Abs(pitch);
            if (position < clip.length) return;
            if (loop) position = Mathf.Repeat(position, clip.length);
            else Stop();
        }
    }

    public sealed class AudioLowPassFilter : Behaviour
    {
        public float cutoffFrequency = 5000f;
    }

    public sealed class AudioHighPassFilter : Behaviour
    {
        public float cutoffFrequency = 5000f;
    }
}
