/*
 * Plays the sounds of the SoundConfig table by id: a row names the clip (in the "sound" bundle),
 * a delay before it starts and its volume. Ids from 10000 to 19999 are music: one plays at a time,
 * and StopBgm stops it. Other sounds each take a free AudioSource. onEnd runs when a sound that
 * does not loop has played to its end. Id 0 is no sound.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    private class Playing
    {
        public int id;
        public AudioSource source;
        public float startTime;
        public bool started;
        public Action onEnd;
    }

    private List<Playing> m_playing = new List<Playing>();
    private List<AudioSource> m_sources = new List<AudioSource>();
    private Playing m_bgm;

    public void Play(int id, bool loop = false, Action onEnd = null)
    {
        // Table columns leave a sound id 0 where an object has no sound.
        if (id == 0)
        {
            return;
        }
        SoundConfigBase row = Singleton<SoundConfigBaseManager>.instance.Find(id);
        if (row == null)
        {
            Util.LogError("sound {0} is not in the SoundConfig table", id);
            return;
        }
        bool isBgm = id / 10000 == 1;
        if (isBgm)
        {
            StopBgm();
        }
        var playing = new Playing { id = id, source = FreeSource(), startTime = Time.unscaledTime + row.Delay, onEnd = onEnd };
        playing.source.clip = Main.ResManager.Load<AudioClip>("sound", row.Sound);
        playing.source.loop = loop;
        playing.source.volume = row.Volume;
        m_playing.Add(playing);
        if (isBgm)
        {
            m_bgm = playing;
        }
        if (row.Delay <= 0)
        {
            Begin(playing);
        }
    }

    public void Stop(int id)
    {
        foreach (var playing in m_playing.ToArray())
        {
            if (playing.id == id)
            {
                End(playing);
            }
        }
    }

    public void StopBgm()
    {
        if (m_bgm != null)
        {
            End(m_bgm);
        }
    }

    /// <summary>
    /// Stops every sound, without their end callbacks.
    /// </summary>
    public void Clear()
    {
        foreach (var playing in m_playing.ToArray())
        {
            End(playing);
        }
    }

    void Update()
    {
        foreach (var playing in m_playing.ToArray())
        {
            if (!playing.started)
            {
                if (Time.unscaledTime >= playing.startTime)
                {
                    Begin(playing);
                }
            }
            else if (!playing.source.isPlaying)
            {
                End(playing);
                if (playing.onEnd != null)
                {
                    playing.onEnd();
                }
            }
        }
    }

    private void Begin(Playing playing)
    {
        playing.started = true;
        playing.source.Play();
    }

    private void End(Playing playing)
    {
        playing.source.Stop();
        m_playing.Remove(playing);
        if (m_bgm == playing)
        {
            m_bgm = null;
        }
    }

    private AudioSource FreeSource()
    {
        foreach (var source in m_sources)
        {
            if (!m_playing.Exists(p => p.source == source))
            {
                return source;
            }
        }
        AudioSource added = gameObject.AddComponent<AudioSource>();
        m_sources.Add(added);
        return added;
    }
}
