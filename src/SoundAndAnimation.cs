/*
 * Steps sprite-sheet animations on shared materials in time with the music, and plays the game's
 * sounds through five AudioSources on this object. Update advances a frame on each half beat of
 * the playing music loop, or on a 0.15-second timer when no music plays, and each step also drives
 * Tokens.Animate. The music and sound flags are cached from Settings and refreshed through its
 * OnUpdateSettings event, which Start subscribes to and OnDestroy removes. AddLoops replaces the
 * loop list, and StartMusic picks a track from it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SoundAndAnimation : MonoBehaviour
{
    // Indices into animationMaterials.
    public const int REFEREE_RUNNING = 0, REFEREE_WINNING = 1, EXTRA_SOLDIERS = 2;
    // Rows of the sprite sheets.
    public const int NORMAL = 0, LOOP = 2, LOOP_SOUND = 3;
    // Slot in powerupLoop.
    public const int MAGNET = 0;

    /// <summary>
    /// One material per animated sprite sheet; its index also selects its entry in animationState.
    /// </summary>
    public Material[] animationMaterials;
    public AudioClip[] musicLoops;
    /// <summary>
    /// Tempo in beats per minute for each clip, at the same index as musicLoops.
    /// </summary>
    public int[] musicLoopSpeeds;

    public Ball ball;
    public Tokens tokens;

    public AudioClip[] opponentMean;
    public AudioClip[] playerHit;
    public AudioClip ballHit, ballArrive;
    public AudioClip hitReferee;
    public AudioClip takePowerup;
    public AudioClip wallBounce;
    public AudioClip[] roundLost;
    public AudioClip win, winPlus, loose, tick, switchSound, tapSound, bombTick;
    public AudioClip laser;
    public AudioClip stopClip, stopEndClip;
    public AudioClip[] powerupLoop;
    public AudioClip[] powerupSfx;

    /// <summary>
    /// Sheet row per material; Animate turns row r into a vertical offset of -0.25 * r.
    /// </summary>
    int[] animationState;
    int currentMusicLoop;
    int animationCycle;
    float lastAnimationCycleTime;

    AudioSource sfxSource, ballSource, musicSource, powerupLoopSource, tokenSource;
    /// <summary>
    /// Length of half a beat in samples; Update compares the clip position against multiples of it.
    /// </summary>
    int beatTimeInSamples;
    int lastBeatCount;

    bool musicOn, sfxOn;

    bool stop;

    // Use this for initialization
    void Start()
    {
        // Every material starts on row 1 except index 3, which stays on row 0, so at least four
        // materials are needed.
        animationState = new int[animationMaterials.Length];
        for (int i = 0; i < animationMaterials.Length; i++)
        {
            animationState[i] = 1;
        }
        animationState[3] = 0;

        // Roles follow component order, so the object needs at least five AudioSources in exactly
        // this order.
        AudioSource[] sources = GetComponents<AudioSource>();
        sfxSource = sources[0];
        musicSource = sources[1];
        ballSource = sources[2];
        powerupLoopSource = sources[3];
        tokenSource = sources[4];

        Animate();

        musicOn = Settings.GetMusicOn();
        sfxOn = Settings.GetSFXOn();

        Debug.Log("Music on: " + musicOn);

        musicSource.mute = !musicOn;

        StartCoroutine(LoadAudioDelayed());

        Settings.OnUpdateSettings += OnUpdateSettings;
    }

    IEnumerator LoadAudioDelayed()
    {
        yield return 0;

        SceneManager.LoadSceneAsync("AudioAssets", LoadSceneMode.Additive);
    }

    void OnUpdateSettings()
    {
        musicOn = Settings.GetMusicOn();
        sfxOn = Settings.GetSFXOn();

        musicSource.mute = !musicOn;
    }

    // Update is called once per frame
    void Update()
    {
        if (musicSource.isPlaying)
        {
            // Crossing the next half-beat boundary advances one frame. With 11025 samples per half
            // beat, steps come at 11025, 22050 and so on, and at most one step happens per frame.
            if (musicSource.timeSamples > beatTimeInSamples * (lastBeatCount + 1))
            {
                lastBeatCount++;
                Animate();
            }
            else if (musicSource.timeSamples < beatTimeInSamples * lastBeatCount)
            {
                // The clip position fell below the current boundary, as when the loop restarts or
                // a new track begins, so counting starts over from zero.
                lastBeatCount = 0;
                Animate();
            }
        }
        else if (Time.time - 0.15f > lastAnimationCycleTime)
        {
            // Without music, the frame advances on a timer of roughly 0.15 seconds, checked once
            // per frame.
            lastAnimationCycleTime = Time.time;
            Animate();
        }
    }

    void ManualAnimate()
    {
        if (musicSource.isPlaying)
        {
            Animate();
        }
    }

    public void AddLoops(AudioClip[] loop)
    {
        // Replaces the list wholesale; currentMusicLoop keeps its value, so it must still be valid
        // for the new list and for musicLoopSpeeds.
        musicLoops = loop;

        Debug.Log("Music loaded.");
    }

    void SwitchTrack()
    {
        int lastLoop = currentMusicLoop;
        // With one loop the index is left unchanged; with more, it is redrawn until it differs
        // from the previous one, so two loops simply alternate.
        if (musicLoops.Length == 1)
        {
            musicSource.clip = musicLoops[0];
        }
        else
        {
            while (lastLoop == currentMusicLoop)
            {
                currentMusicLoop = UnityEngine.Random.Range(0, musicLoops.Length);
            }
            musicSource.clip = musicLoops[currentMusicLoop];
        }

        // Clips reporting 10 Hz or less fall back to 44100.
        float frequency = musicSource.clip.frequency > 10 ? musicSource.clip.frequency : 44100;

        Debug.Log("Music loop: " + currentMusicLoop + " BPM: " + musicLoopSpeeds[currentMusicLoop]);

        // Example: 44100 Hz at 120 BPM gives 60 * 44100 / 120 * 0.5 = 11025 samples per half beat.
        beatTimeInSamples = (int)(60 * frequency / musicLoopSpeeds[currentMusicLoop] * 0.5f);
    }

    void Animate()
    {
        // While stop is set the materials freeze, but the cycle still advances and tokens still
        // animate.
        if (!stop)
        {
            for (int i = 0; i < animationMaterials.Length; i++)
            {
                // Columns step by a quarter: cycles 0 to 3 give horizontal offsets 0.25, 0.5, 0.75
                // and 1.0.
                animationMaterials[i].SetTextureOffset("_MainTex", new Vector2(0.25f * (animationCycle + 1), -0.25f * animationState[i]));
            }
        }

        animationCycle++;
        if (animationCycle > 3)
            animationCycle = 0;

        tokens.Animate(animationCycle);
    }

    public void StartMusic()
    {
        musicSource.mute = !musicOn;

        SwitchTrack();
        musicSource.Play();

        // During play, every material switches to row 0.
        for (int i = 0; i < animationMaterials.Length; i++)
        {
            animationState[i] = 0;
        }
    }

    public void TitleMusic()
    {
        musicSource.Stop();

        // Restores the title layout from Start and redraws it at once, rather than waiting for the
        // timer in Update.
        animationCycle = 0;

        for (int i = 0; i < animationMaterials.Length; i++)
        {
            animationState[i] = 1;
        }

        animationState[3] = 0;

        Animate();
    }

    public void StopMusic()
    {
        musicSource.mute = true;
    }

    /// <summary>
    /// No range check is made; the new row shows at the next Animate call.
    /// </summary>
    public void SwitchAnimationState(int materialIndex, int state)
    {
        animationState[materialIndex] = state;
    }

    public void Pause(bool p)
    {
        if (p)
            musicSource.Pause();
        else
            musicSource.Play();
    }

    public void PlayOpponentMean(float wait)
    {
        // Invoke finds the method by name after wait seconds, so the string must match
        // PlayOpponentMeanNow; sfxOn is checked only when it fires.
        Invoke("PlayOpponentMeanNow", wait);
    }

    public void PlayOpponentMeanNow()
    {
        if (sfxOn)
        {
            int r = UnityEngine.Random.Range(0, opponentMean.Length);
            sfxSource.PlayOneShot(opponentMean[r]);
        }
    }

    public void PlayPlayerHit()
    {
        if (sfxOn)
        {
            int r = UnityEngine.Random.Range(0, playerHit.Length);
            sfxSource.PlayOneShot(playerHit[r]);
        }
    }

    public void PlayPowerupSFX(int i)
    {
        if (sfxOn && powerupSfx[i] != null)
        {
            // Stopping the loop source cuts any running powerup loop before the one-shot plays.
            powerupLoopSource.Stop();
            sfxSource.PlayOneShot(powerupSfx[i]);
        }
    }

    public void PlayBallHit()
    {
        if (sfxOn)
        {
            ballSource.PlayOneShot(ballHit);
        }
    }

    /// <summary>
    /// With sound effects off the call does nothing and music mute stays as it was; when the loop
    /// stops, music is unmuted only if its setting is on.
    /// </summary>
    public void TogglePowerupLoop(bool b, int i)
    {
        if (sfxOn)
        {
            if (b)
            {
                powerupLoopSource.clip = powerupLoop[i];
                powerupLoopSource.Play();

                if (musicOn)
                    musicSource.mute = true;
            }
            else
            {
                powerupLoopSource.Stop();

                if (musicOn)
                    musicSource.mute = false;
            }
        }
    }

    public void PlayBing()
    {
        if (sfxOn)
        {
            // Plays the clip assigned to that source itself, restarting it if it is already
            // playing.
            tokenSource.Play();
        }
    }

    public void PlayTap()
    {
        if (sfxOn)
        {
            sfxSource.PlayOneShot(tapSound);
        }
    }

    public void PlaySwitch()
    {
        if (sfxOn)
        {
            sfxSource.PlayOneShot(switchSound);
        }
    }

    public void PauseMusic()
    {
        // Muting rather than pausing keeps the clip running, so beat-driven animation carries on.
        if (musicOn)
            musicSource.mute = true;
    }

    public void UnpauseMusic()
    {
        if (musicOn)
            musicSource.mute = false;
    }

    public void PlayWin()
    {

        if (sfxOn && win != null)
        {
            sfxSource.PlayOneShot(win);
        }

    }

    public void PlayWinPlus()
    {

        if (sfxOn && winPlus != null)
        {
            sfxSource.PlayOneShot(winPlus);
        }

    }

    public void PlayLoose()
    {

        if (sfxOn && loose != null)
        {
            sfxSource.PlayOneShot(loose);
        }

    }

    public void StopSFXSource()
    {
        sfxSource.Stop();
    }

    public void PlayBallArrive()
    {
        if (sfxOn)
        {
            // Stops whatever ballSource is playing before the arrival sound starts.
            ballSource.Stop();
            ballSource.PlayOneShot(ballArrive);
        }
    }

    public void PlayBombTick()
    {
        if (sfxOn && bombTick != null)
        {
            powerupLoopSource.PlayOneShot(bombTick);
        }
    }

    public void PlayTick()
    {
        if (sfxOn)
            sfxSource.PlayOneShot(tick);
    }

    public void ToggleLowPitch(bool b)
    {
        // Half pitch also halves how fast the clip position advances, so the beat animation slows
        // with it.
        musicSource.pitch = b ? 0.5f : 1;
    }

    public void PlayLaser()
    {
        if (sfxOn)
        {
            sfxSource.PlayOneShot(laser);
        }
    }

    public void PlayWallBounce()
    {
        if (sfxOn)
        {
            sfxSource.PlayOneShot(wallBounce);
        }
    }

    public void PlayStop()
    {
        if (sfxOn)
        {
            sfxSource.PlayOneShot(stopClip);
        }
    }

    public void PlayStopEnd()
    {
        if (sfxOn)
        {
            sfxSource.PlayOneShot(stopEndClip);
        }
    }

    public void PlayTakePowerUp()
    {
        if (sfxOn)
        {
            sfxSource.PlayOneShot(takePowerup);
        }
    }

    public void PlayRefereeHit()
    {
        if (sfxOn)
        {
            sfxSource.PlayOneShot(hitReferee);
        }
    }

    public void ToggleStop(bool b)
    {
        stop = b;
        // Also freezes player movement through the static Player.move flag, and mutes music; on
        // release, music is unmuted only when it is enabled.
        Player.move = !b;

        if (b)
            musicSource.mute = true;
        else
        {
            if (musicOn)
                musicSource.mute = false;
        }
    }

    public void PlayRoundLost(int index)
    {
        if (sfxOn)
            sfxSource.PlayOneShot(roundLost[1]);
    }

    private void OnDestroy()
    {
        // Unsubscribes so the static Settings event no longer calls this object after it is
        // destroyed.
        Settings.OnUpdateSettings -= OnUpdateSettings;
    }
}
