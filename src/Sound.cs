/*
 * Plays sound effects and looping music through the first two AudioSources on its object, loading
 * clips lazily from Resources under SFX/ and Music/ using the names set in the inspector. The
 * first instance becomes Sound.instance, and any later one destroys its own object. Mute states
 * follow the Settings toggles and are re-applied whenever Settings raises its event. Each new
 * music request or stop cancels the previous fade coroutine.
 */
using UnityEngine;
using System.Collections;

public class Sound : MonoBehaviour
{
    /// <summary>
    /// Indexed in parallel with sfxClips; an id passed to PlaySFXId indexes both arrays.
    /// </summary>
    public string[] sfxClipNames;
    /// <summary>
    /// null means the clip has not been loaded yet.
    /// </summary>
    AudioClip[] sfxClips;
    public string[] musicClipNames;
    AudioClip[] musicClips;

    protected AudioSource sfxSource;
    protected AudioSource musicSource;
    public static Sound instance;
    IEnumerator musicFadeRoutine;

    public bool sfxOn = true;
    public bool musicOn = true;
    /// <summary>
    /// -1 means no track is chosen; PlayMusic ignores a request for the id already chosen.
    /// </summary>
    int activeMusicId = -1;

    protected virtual  void Start()
    {
        // singed instance.
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            // Returning here skips the settings subscription for the duplicate.
            Destroy(gameObject);
            Debug.Log("Two sound instances present. Destroying this.");
            return;
        }

        // Get game components
        AudioSource[] audioSources = GetComponents<AudioSource>();
        // Depends on component order: the first AudioSource is used for effects and the second for
        // music.
        sfxSource = audioSources[0];
        musicSource = audioSources[1];
        musicSource.loop = true;

        musicClips = new AudioClip[musicClipNames.Length];
        sfxClips = new AudioClip[sfxClipNames.Length];

        Settings.OnUpdateSettings += OnUpdateSettings;
        // Called once directly so the mute states match the stored settings before any event
        // arrives.
        OnUpdateSettings();
    }

    protected void OnUpdateSettings()
    {

        sfxOn = Settings.GetSFXOn();
        musicOn = Settings.GetMusicOn();

        // Includes inactive children; every source other than the music source follows the effects
        // toggle.
        AudioSource[] audioSources = GetComponentsInChildren<AudioSource>(true);
        foreach (AudioSource s in audioSources)
        {
            if (s == musicSource)
            {
                s.mute = !musicOn;
            }
            else
            {
                s.mute = !sfxOn;
            }
        }

    }


    IEnumerator LoadAllSFXClips()
    {

        for (int i = 0; i < sfxClips.Length; i++)
        {
            if (sfxClips[i] != null) continue;

            string file = "SFX/" + sfxClipNames[i];

            if (file.Length > 0)
            {
                ResourceRequest rq;
                rq = Resources.LoadAsync(file);
                while (!rq.isDone) {
                    yield return null;
                }
                sfxClips[i] = rq.asset as AudioClip;
            }
        }
    }

    public void PlaySFXId(int id, float volume)
    {
        if (!sfxOn) return;

        if (sfxClips[id] != null)
        {
            sfxSource.PlayOneShot(sfxClips[id], volume);
        } else { 
            // On first use the sound plays only after its async load finishes; calls made before
            // then each start their own load and each play once.
            StartCoroutine(LoadAnPlayOneShot(id, volume));
        }
    }


    public void PlaySFXId(int id)
    {
        if (!sfxOn) return;

        PlaySFXId(id, 1f);
    }

    IEnumerator LoadAnPlayOneShot(int id, float volume)
    {
        string file = "SFX/" + sfxClipNames[id];

        ResourceRequest rq;
        rq = Resources.LoadAsync(file);
        while (!rq.isDone)
        {
            yield return null;
        }
        sfxClips[id] = rq.asset as AudioClip;
        sfxSource.PlayOneShot(sfxClips[id], volume);
    }



    public void PlayMusic(int id, float fadeInSpeed, float startPosition)
    {
        if (activeMusicId == id) return;

        activeMusicId = id;

        if (musicFadeRoutine != null) StopCoroutine(musicFadeRoutine);
        musicFadeRoutine = FadeMusicRoutine(fadeInSpeed, startPosition);
        StartCoroutine(musicFadeRoutine);
    }

    public void PlayMusic(int id)
    {
        // Fades in at 0.01 volume per second, which takes about 50 seconds to reach the 0.5
        // target, starting at the beginning of the clip.
        PlayMusic(id, 0.01f, 0f);
    }

    public void StopMusic()
    {
        // No track is chosen any more, so asking for the last one again plays it.
        activeMusicId = -1;
        if (musicFadeRoutine != null) StopCoroutine(musicFadeRoutine);
        musicFadeRoutine = FadeOutMusicRoutine();
        StartCoroutine(musicFadeRoutine);
    }

    IEnumerator FadeMusicRoutine(float fadeInSpeed, float startPosition)
    {
        if (musicSource.isPlaying) {
            while (musicSource.volume > 0f)
            {
                musicSource.volume -= Time.deltaTime * 0.2f;
            }
        }
        
        musicSource.volume = 0;

        // Reads the field rather than a parameter, so it loads whichever id PlayMusic set last.
        if (musicClips[activeMusicId]==null) {

            string file = "Music/" + musicClipNames[activeMusicId];

            Debug.Log("Loading sound " + file);

            ResourceRequest rq;
            rq = Resources.LoadAsync(file);
            while (!rq.isDone)
            {
                yield return null;
            }
            musicClips[activeMusicId] = rq.asset as AudioClip;

        }
        Debug.Log("Music ready to play.");

        musicSource.clip = musicClips[activeMusicId];
        musicSource.Play();
        // startPosition is a fraction of the clip's length; for example, 0.5 on a 120 s clip
        // starts playback at 60 s.
        musicSource.time = musicSource.clip.length * startPosition;

        while (musicSource.volume < 0.5f)
        {
            musicSource.volume += Time.deltaTime * fadeInSpeed;
            yield return 0;
        }

    }

    IEnumerator FadeOutMusicRoutine()
    {
        // Decreases by 0.02 per second, so from 0.5 it takes about 25 seconds before Stop is
        // called.
        while (musicSource.volume > 0)
        {
            musicSource.volume -= Time.deltaTime * 0.02f;
            yield return 0;
        }

        musicSource.Stop();
    }

    protected virtual void OnDisable()
    {
        Settings.OnUpdateSettings -= OnUpdateSettings;
    }
}
