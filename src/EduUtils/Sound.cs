/*
 * Plays clips through a pool of AudioSource components on one host object owned by a lazily
 * created SoundManager singleton. A caller wraps a clip with addSound, then Play returns an
 * AudibleSound that borrows a source from freeSource. A source counts as free once it stops
 * playing, so sources pass between sounds, and AudibleSound checks its source still holds its own
 * clip before reporting or stopping. reset stops the pool and drops the singleton, so the next
 * getInstance starts empty.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EduUtils.Sound
{
    /// <summary>
    /// Plays clips through AudioSources on an object of its own, made again after a scene load removed it.
    /// </summary>
    public class SoundManager
    {
        static SoundManager instance;
        GameObject host;
        List<AudioSource> sources = new List<AudioSource>();

        public static SoundManager getInstance()
        {
            if (instance == null)
            {
                instance = new SoundManager();
            }
            return instance;
        }

        /// <summary>
        /// Stops every sound and starts afresh.
        /// </summary>
        public static void reset()
        {
            // The host check skips stopping when a scene load has already destroyed the host and
            // its sources.
            if (instance != null && instance.host != null)
            {
                foreach (AudioSource s in instance.sources)
                {
                    s.Stop();
                }
            }
            instance = null;
        }

        public SoundClip addSound(AudioClip clip, string channel)
        {
            return new SoundClip(clip, channel);
        }

        public AudibleSound Play(SoundClip clip)
        {
            AudibleSound sound = new AudibleSound(clip);
            sound.Play();
            return sound;
        }

        /// <summary>
        /// Returns the first pooled source not playing, else adds a new one to the host; when the
        /// host is gone, the stale list is dropped and a fresh host is made.
        /// </summary>
        internal AudioSource freeSource()
        {
            if (host == null)
            {
                host = new GameObject("SoundManager");
                sources.Clear();
            }
            foreach (AudioSource s in sources)
            {
                if (!s.isPlaying)
                {
                    return s;
                }
            }
            AudioSource added = host.AddComponent<AudioSource>();
            sources.Add(added);
            return added;
        }
    }

    /// <summary>
    /// A clip to play; callers name a channel (SFX, VOICE).
    /// </summary>
    public class SoundClip
    {
        public AudioClip clip;

        public SoundClip(AudioClip clip, string channel)
        {
            this.clip = clip;
        }
    }

    /// <summary>
    /// One sound played by the manager.
    /// </summary>
    public class AudibleSound
    {
        SoundClip clip;
        AudioSource source;

        public AudibleSound(SoundClip clip)
        {
            this.clip = clip;
        }

        public bool isPlaying
        {
            get
            {
                // Comparing clips tells whether the source still plays this sound, not another
                // sound that has since reused it.
                return source != null && source.isPlaying && source.clip == clip.clip;
            }
        }

        public void Play()
        {
            // A busy source is swapped for a free one, so calling Play while this sound still
            // plays starts a second, overlapping copy.
            if (source == null || source.isPlaying)
            {
                source = SoundManager.getInstance().freeSource();
            }
            source.clip = clip.clip;
            source.Play();
        }

        public void Stop()
        {
            if (isPlaying)
            {
                source.Stop();
            }
        }
    }
}
