/*
 * Plays a single music track through one audio source, loading the file asynchronously with
 * CLoader and moving through a small state machine in onUpdate. play and loop load the file and
 * then start it, while stream only loads it so the caller can poll isStreamEnded. silence fades
 * the volume out over later updates and then either stops and frees the track or, for a streamed
 * file, only stops playback. Every public action is ignored while the manager is disabled, and
 * disabling it stops everything.
 */
using UnityEngine;

public class CMusicMgr : CRelator
{
    /// <summary>
    /// NONE idle or loaded, LOAD loading then playing, STREAM loading only, SILENCE fading then
    /// freeing, STREAM_SILENCE fading then only stopping playback.
    /// </summary>
    enum E_STATE
    {
        NONE,
        LOAD,
        PLAY,
        STREAM,
        SILENCE,
        STREAM_SILENCE
    }

    /// <summary>
    /// Volume drop per unit of Timer.delta; a fade from full volume 1.0 reaches 0 after Timer.delta
    /// has summed to 0.5.
    /// </summary>
    const float VOLUME_PER_SECOND = 2.0f;

    bool enabled;
    
    string fileName;
    
    CResource resource;
    bool nextLoop;

    E_STATE state;

    CLoader loader;

    // +++

    public CMusicMgr()
    {
        createGO();

        enableAudioSource();

        enableUpdate();

        // Doppler is off, and min and max distance are both 1000 times the larger render
        // dimension, so in Unity's distance rolloff the listener stays inside minDistance and the
        // music is not attenuated; ignoreListenerVolume keeps the listener's volume setting from
        // affecting it.
        getAudioSource().velocityUpdateMode = AudioVelocityUpdateMode.Fixed;
        getAudioSource().audio.dopplerLevel = 0;
        getAudioSource().maxDistance = Mathf.Max(Render.getWidth(), Render.getHeight()) * 1000;
        getAudioSource().minDistance = Mathf.Max(Render.getWidth(), Render.getHeight()) * 1000;
        getAudioSource().ignoreListenerVolume = true;
        
        fileName = string.Empty;
        state = E_STATE.NONE;

        enabled = true;
    }
    
    public override void release()
    {
        base.release();
        clear();
    }

    public void loop(string musicFileName)
    {
        playEx(musicFileName, true);
    }

    public void play(string musicFileName)
    {
        playEx(musicFileName, false);
    }

    public void playEx(string musicFileName, bool looped)
    {
        if (enabled)
        {
            // A new name, or the same name with nothing loaded, frees the current track and starts
            // an async load that onUpdate plays once it completes; the looping choice is kept in
            // nextLoop until then.
            if (fileName != musicFileName || resource == null)
            {
                clear();
                fileName = musicFileName;
                nextLoop = looped;
                state = E_STATE.LOAD;
                loader = new CLoader(fileName);
            }
            else
            {
                // Same file already loaded: restart immediately at full volume, which also cancels
                // a fade in progress.
                getAudioSource().clip = resource.getAudio();
                getAudioSource().loop = looped;
                getAudioSource().Play();
                getAudioSource().volume = 1.0f;
                state = E_STATE.PLAY;
            }
        }
    }

    public void stream(string musicFileName)
    {
        if (enabled)
        {
            // A new file is loaded without being played; once the load finishes onUpdate moves to
            // NONE with the resource kept.
            if (fileName != musicFileName)
            {
                clear();

                fileName = musicFileName;
                loader = new CLoader(fileName);
                state = E_STATE.STREAM;
            }
            else
            {
                // Same file while a fade runs: the fade switches to its stream variant, which
                // stops playback but keeps the resource and file name; otherwise the state returns
                // to NONE.
                if (state == E_STATE.SILENCE)
                {
                    state = E_STATE.STREAM_SILENCE;
                }
                else
                {
                    state = E_STATE.NONE;
                }
            }
        }
    }

    public void silence()
    {
        if (enabled)
        {
            // Without a clip there is nothing to fade, so the state stays as it is.
            if (getAudioSource().clip != null)
            {
                state = E_STATE.SILENCE;
            }
        }
    }

    public void stop()
    {
        clear();
        state = E_STATE.NONE;
        fileName = string.Empty;
    }

    // -------------------
    // CRelator: 
    
    public override void onUpdate()
    {
        if (enabled)
        {
            // A finished load either logs the loader's error and goes idle or takes the resource,
            // frees the loader and starts playback at full volume.
            if (state == E_STATE.LOAD)
            {
                if (loader.isDone())
                {
                    if (!string.IsNullOrEmpty(loader.getError()))
                    {
                        state = E_STATE.NONE;
                        error("Load music error '" + loader.getError() + "'");
                    }
                    else
                    {
                        resource = loader.makeResource();
                        loader.release();
                        loader = null;
                        getAudioSource().volume = 1.0f;
                        getAudioSource().clip = resource.getAudio();
                        getAudioSource().loop = nextLoop;
                        getAudioSource().Play();
                        state = E_STATE.PLAY;
                    }
                }
            }
            else if (state == E_STATE.STREAM)
            {
                if (loader.isDone())
                {
                    if (!string.IsNullOrEmpty(loader.getError()))
                    {
                        state = E_STATE.NONE;
                        error("Load music error '" + loader.getError() + "'");
                    }
                    else
                    {
                        state = E_STATE.NONE;
                        resource = loader.makeResource();
                        loader.release();
                        loader = null;
                    }
                }
            }
            else if (state == E_STATE.SILENCE)
            {
                // Once the volume reaches zero, stop() frees the resource and clears fileName, so
                // a later play of the same file loads it again.
                getAudioSource().volume -= VOLUME_PER_SECOND * Timer.delta;
                if (getAudioSource().volume <= 0)
                {
                    stop();
                }
            }
            else if (state == E_STATE.STREAM_SILENCE)
            {
                getAudioSource().volume -= VOLUME_PER_SECOND * Timer.delta;
                if (getAudioSource().volume <= 0)
                {
                    state = E_STATE.NONE;
                    getAudioSource().Stop();
                }
            }
        }
    }

    // +++
    
    public bool isEnabled()
    {
        return enabled;
    }

    public bool isStreamEnded()
    {
        // True when the manager is disabled, or when it is idle with a loaded resource whose audio
        // is missing or ready to play; && binds tighter than ||, so the disabled case alone gives
        // true.
        return
            !enabled ||
            state == E_STATE.NONE &&
            resource != null &&
            (resource.getAudio() == null || resource.getAudio().isReadyToPlay);
    }

    public void setEnabled(bool _enabled)
    {
        enabled = _enabled;
        if (!enabled)
        {
            stop();
        }
    }

    /// <summary>
    /// Stops and detaches the clip before releasing the resource that supplies it, and drops any
    /// load in progress; it leaves state and fileName to the caller.
    /// </summary>
    void clear()
    {
        if (getAudioSource().clip != null)
        {
            getAudioSource().Stop();
            getAudioSource().clip = null;
        }

        if (resource != null)
        {
            resource.release();
            resource = null;
        }
        if (loader != null)
        {
            loader.release();
            loader = null;
        }
    }    
}
