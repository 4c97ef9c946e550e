/*
 * Extends Sound with gameplay audio: it answers Game and Board events with effects and music
 * changes. Each frame it also shapes two looping noise sources, a flying hum and a low-energy tick
 * from the board's speed, grounding, bumpiness, steering input and energy. The music index is
 * chosen once in Start. The track starts two seconds after the game is back in PLAYING following
 * an arrival, or at start on the last path area.
 */
using UnityEngine;
using System.Collections;

public class SoundManager : Sound
{
    public AudioSource[] constantNoiseSource;
    public AudioLowPassFilter constantNoiseFilter;
    public AudioHighPassFilter constantNoiseHighFilter;

    public AudioSource tickSource;
    bool _tickSourcePlaying;
    /// <summary>
    /// The setter acts only on a change, so assigning it every frame does nothing; true calls Play
    /// and false calls Stop.
    /// </summary>
    public bool TickSourcePlaying
    {
        get { return _tickSourcePlaying; }
        set
        {
            if (_tickSourcePlaying == value) return;

            _tickSourcePlaying = value;
            if (value) tickSource.Play();
            else tickSource.Stop();
        }
    }

    public AudioSource flyHumSource;

    int musicIndex;
    Board board;
    Steering steering;
    Controls controls;
    int countFlags;

    protected override void Start()
    {
        // Example: with 5 clip names, area 3 plays clip 3, while area 7 gets a random clip from 0
        // to 4.
        if(Moon.GetCurrentArea() < musicClipNames.Length && Moon.GetCurrentArea() >= 0) {
            musicIndex = Moon.GetCurrentArea();
        }
        else
        {
            musicIndex =UnityEngine.Random.Range(0, musicClipNames.Length);
        }

        board = FindObjectOfType<Board>();
        steering = FindObjectOfType<Steering>();
        controls = FindObjectOfType<Controls>();


        Game.OnGameOver += OnGameOver;
        Game.OnArrive += OnArive;
        Game.OnCompleteLevel += OnCompleteLevel;
        Game.OnPause += OnPause;
        Game.OnToggleMenu += OnToggleMenu;
        Board.OnPassGate += OnPassGate;
        Board.OnRebound += OnRebound;

        // base.Start allocates the clip caches and picks the audio sources, so it must run before
        // PlaySFXId uses them.
        base.Start();
        PlaySFXId(5, 0.6f);

        // On the final path seed, music starts without waiting for an arrival.
        if (Settings.GetLastLoadedAreaSeed() == Settings.PATH_LEVEL_SEEDS[ Settings.PATH_LEVEL_SEEDS.Length-1]) {
            StartCoroutine(PlayMusicDelayed());
        }
    }

    void OnPassGate(bool homeGate)
    {
        PlaySFXId(4);
    }

    void OnToggleMenu(bool menuOn)
    {
        musicSource.Pause();
    }

    void OnPause(bool paused)
    {
        if (paused) {
            musicSource.Pause();
            flyHumSource.Pause();
            tickSource.Pause();
        }
        else
        {
            musicSource.UnPause();
            flyHumSource.UnPause();
            // Play restarts the clip from the beginning; the next UpdateEnergyTick moves its
            // position back in step with energy.
            if (TickSourcePlaying) tickSource.Play();
        }

    }

    void OnRebound(Vector3 v) {
        PlaySFXId(6);
    }

    void OnCompleteLevel(Flag flag, bool unlockNewArea) {
        PlaySFXId(7);
        // StopMusic clears the chosen id, so the same track can start again later.
        StopMusic();
    }

    void OnArive(Flag flag, bool isNewFlag)
    {
        PlaySFXId(7);
        countFlags++;

        Debug.Log(World.instance.visitedFlags + "   " + countFlags);
        // Repeated arrivals do not restart the track, because PlayMusic ignores the id that is
        // already chosen.
        StartCoroutine(PlayMusicDelayed());
    }

    IEnumerator PlayMusicDelayed() {
        while (Game.instance.state != Game.State.PLAYING) {
            yield return 0;
        }

        yield return new WaitForSeconds(2f);
        PlayMusic(musicIndex);
    }

    void OnGameOver()
    {
        musicSource.Pause();
        PlaySFXId(1, 0.5f);
    }



    float noiseVolume;
    float noiseFilter;
    float noiseResonance;

    float previousNotGroundedDistance = 0;

    void Update()
    {

        float spd = 0;
        float newFilterTarget = 0;

        if (Game.instance.state != Game.State.PLAYING) {
        } else {

            // Example: a speed of 10 in either direction gives 1.
            spd = Mathf.Abs(steering.speedSigned) / 10f;

            newFilterTarget = board.grounded ? 2000 : 6000;
            newFilterTarget += board.terrainBumpyness * 3000f;

            noiseResonance = board.grounded ? 1f : Mathf.Clamp(noiseResonance + Time.deltaTime * 0.3f, 1f, 5f);
            // On the frame the board lands, the cutoff jumps to 500 per unit of airborne distance,
            // capped at 6000; for example, 4 units gives 2000.
            if (board.notGroundedDistance == 0f && previousNotGroundedDistance > 0f) {

                noiseFilter = Mathf.Min(previousNotGroundedDistance * 500f, 6000f);
                newFilterTarget = Mathf.Min(previousNotGroundedDistance * 500f, 6000f);
            }

            previousNotGroundedDistance = board.notGroundedDistance;
        }

        float secs = 5f;

        // Exponential smoothing toward spd at a rate of 5 per second; at 60 fps each frame closes
        // about 8% of the gap.
        noiseVolume = (1f - Time.deltaTime * secs) * noiseVolume + Time.deltaTime * secs * spd;

        // The cutoff rises fast (rate 20, about a third of the gap per frame at 60 fps) and falls
        // slowly (rate 1).
        float newFilterAtenuation = newFilterTarget < noiseFilter ? 1 : 20;

        noiseFilter = (1f - Time.deltaTime * newFilterAtenuation) * noiseFilter + Time.deltaTime * newFilterAtenuation * newFilterTarget;
        noiseFilter += Mathf.Abs(controls.rotationInput * 2000f);

        constantNoiseSource[0].volume = board.grounded ? noiseVolume * 0.1f : 0;
        // Floored at 200 Hz; for example, noiseFilter 2000 with bumpiness 0 gives 1100 Hz.
        constantNoiseHighFilter.cutoffFrequency = Mathf.Max(200f, 1500f - noiseFilter * 0.2f - board.terrainBumpyness * 500f);

        // The first source is heard only on the ground, while the second is twice as loud in the
        // air.
        constantNoiseSource[1].volume = board.grounded ? Mathf.Clamp01(noiseVolume)*0.05f : Mathf.Clamp01(noiseVolume) *0.1f;

        constantNoiseFilter.cutoffFrequency = Mathf.Max(noiseFilter, 50f);

        UpdateEnergyTick();

        if (board.grounded) {
            flyHumSource.volume = 0;
        }
        else
        {
            if (flyHumSource.volume == 0f) {
                // A new pitch is drawn only at takeoff, while landing still holds the hum at 0.
                flyHumSource.pitch = Random.RandomRange(0.9f, 1.1f);
            }
            // Rises by 0.05 per second, so the hum reaches its 0.5 cap after 10 s in the air.
            flyHumSource.volume = Mathf.Clamp(flyHumSource.volume + Time.deltaTime * 0.05f, 0f, 0.5f);
        }
    }




    void UpdateEnergyTick()
    {
        // At 10 energy or below, the tick's playback time is held at 10 minus energy, so the clip
        // position follows the energy left.
        if (Energy.instance.energy <= 10)
        {
            TickSourcePlaying = true;
            if (Energy.instance.energyIsDepleting && tickSource.isPlaying == false)
            {
                FadeTick(true);
            }
            else if (!Energy.instance.energyIsDepleting && tickSource.isPlaying == true && !tickFadingOut)
            {
                // Started once; the fade pauses the tick when it ends.
                FadeTick(false);
            }
            // Example: energy 7 expects time 3; at a time of 3.5 the error is 0.5, so playback
            // snaps back to 3.
            float err = Mathf.Abs(Energy.instance.energy - 10 + tickSource.time);

            if (err > 0.3f) {
                tickSource.time = 10 - Energy.instance.energy;
            }
        }
        else
        if (Energy.instance.energy > 10)
        {
            TickSourcePlaying = false;
        }
    }

    IEnumerator tickFadeRoutine;
    bool tickFadingOut;

    void FadeTick(bool b)
    {
        // Records a fade-out so that UpdateEnergyTick does not restart it on every frame while it
        // runs.
        tickFadingOut = !b;
        if (tickFadeRoutine != null) StopCoroutine(tickFadeRoutine);
        tickFadeRoutine = TickFadeRoutine(b);
        StartCoroutine(tickFadeRoutine);
    }


    IEnumerator TickFadeRoutine(bool on)
    {
        if (on) tickSource.UnPause();
        float t = 0;
        float originVolume = tickSource.volume;
        float targetVolume = on ? 0.5f : 0f;
        while (t < 1f)
        {
            // t advances by 5 per second, so each fade lasts about 0.2 s.
            t = Mathf.Clamp01(t + Time.deltaTime * 5f);
            tickSource.volume = (1f - t) * originVolume + t * targetVolume;
            yield return 0;
        }

        // Pausing keeps the playback position, which the next fade-in resumes from.
        if (on == false) tickSource.Pause();
    }


    protected override void OnDisable()
    {
        base.OnDisable();
        Game.OnGameOver -= OnGameOver;
        Game.OnPause -= OnPause;
        Game.OnToggleMenu -= OnToggleMenu;
        Game.OnArrive -= OnArive;
        Board.OnPassGate -= OnPassGate;
        Game.OnCompleteLevel -= OnCompleteLevel;
        Board.OnRebound -= OnRebound;
    }

}
