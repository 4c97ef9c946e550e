// Stand-in for the Unity engine: Time, advanced one fixed frame at a time by the player loop.
namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale = 1f;

        internal static void Advance(float frameTime)
        {
            frameCount++;
            unscaledDeltaTime = frameTime;
            // There is no cap here, unlike Unity, which limits deltaTime to Time.maximumDeltaTime.
            deltaTime = frameTime * timeScale;
            time += deltaTime;
            unscaledTime += frameTime;
        }

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = unscaledTime = 0f;
            frameCount = 0;
            timeScale = 1f;
        }
    }
}
