/*
 * Keeps a free list of Sound instances built from library templates. Awake fills it with each
 * template plus numberToPool - 1 clones parented under the pool. GetSound takes a random free
 * instance of a type out of the list, and ReturnSound puts one back at most once. Queries, stops
 * and pitch changes walk the pool's child Sounds and the library instead, so instances currently
 * handed out are reached too. CanPlay is only a flag that MutePool and UnMutePool set.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SoundPool : MonoBehaviour {
    public List<Sound> soundLibrary = new List<Sound>();
    /// <summary>
    /// The free list: instances handed out by GetSound are absent until returned.
    /// </summary>
    public List<Sound> pool = new List<Sound>();
    private bool _canPlay = true;

    public bool CanPlay
    {
        get { return _canPlay; }
    }
    
    void Awake() {
        // Timing is only reported in the debug log.
        DateTime startTime = DateTime.Now;
        for (int j = 0; j < soundLibrary.Count; j++)
        {
            if (soundLibrary[j] == null)
                continue;

            //Create as many copies as are specified so there aren't 
            //too many (whether that is one or many).
            for (int i = 0; i < soundLibrary[j].numberToPool; i++)
            {
                // The first slot is the library object itself, so numberToPool 3 gives the
                // template and two clones, and 0 or less adds nothing for that type.
                if (i == 0)
                {
                    pool.Add(soundLibrary[j]);
                }
                else
                {
                    Sound copy = Instantiate(soundLibrary[j]);
                    // Parented here so GetComponentsInChildren finds the clones.
                    copy.transform.parent = transform;
                    pool.Add(copy);
                }
            }
        }
        
        TimeSpan timeTaken = DateTime.Now - startTime;
        DebugOnly.Log("Time taken to populate Soundpool: " + timeTaken.TotalSeconds);
    }

    public bool GetSound(SoundType _type, out Sound _sound)
    {
        _sound = null;
        List<Sound> sounds = new List<Sound>();

        foreach (Sound s in pool)
        {
            if (s.soundType == _type)
                sounds.Add(s);
        }

        if (sounds.Count > 0)
        {
            // Range with ints excludes the upper bound, so every free instance of the type can be
            // picked.
            _sound = sounds[UnityEngine.Random.Range(0, sounds.Count)];
            // Removed so the same instance is not handed out again while it plays.
            pool.Remove(_sound);
            return true;
        }

        return false;
    }

    public bool GetSounds(SoundType _type, out List<Sound> _sounds)
    {
        _sounds = null;
        List<Sound> sounds = new List<Sound>();

        // Every instance under the pool, taken ones included, not only the free list.
        foreach(Sound s in GetComponentsInChildren<Sound>())
        {
            if(s.soundType == _type)
                sounds.Add(s);
        }
        // Library entries are added as well, so a template that is also a child of this pool
        // appears twice.
        foreach (Sound s in soundLibrary)
        {
            if (s.soundType == _type)
                sounds.Add(s);
        }

        if(sounds.Count > 0)
        {
            _sounds = sounds;
            return true;
        }

        return false;
    }

    public bool GetSounds(List<SoundType> _types, out List<Sound> _sounds)
    {
        _sounds = null;
        List<Sound> sounds = new List<Sound>();

        // A type listed twice in _types adds each matching sound twice.
        foreach (Sound s in GetComponentsInChildren<Sound>())
        {
            foreach (SoundType type in _types)
            {
                if (s.soundType == type)
                    sounds.Add(s);
            }
        }
        foreach (Sound s in soundLibrary)
        {
            foreach (SoundType type in _types)
            {
                if (s.soundType == type)
                    sounds.Add(s);
            }
        }

        if (sounds.Count > 0)
        {
            _sounds = sounds;
            return true;
        }

        return false;
    }

    public void ChangePoolPitch(float pitch = 1.0f)
    {
        // Pitch reaches handed-out instances and library templates alike.
        foreach (Sound s in GetComponentsInChildren<Sound>())
        {
            s.ChangePitch(pitch);
        }

        foreach (Sound s in soundLibrary)
        {
            s.ChangePitch(pitch);
        }
    }
    
    public void ReturnSound(Sound _sound) {
        // A sound already returned by a stop is not added again when its timed return comes.
        if (!pool.Contains(_sound))
            pool.Add(_sound);
    }

    public void StopAndReturnAll()
    {
        Sound[] sounds = GetComponentsInChildren<Sound>();

        foreach(Sound s in sounds)
        {
            // Only playing instances not already in the free list are stopped and returned.
            if(s.GetComponent<AudioSource>().isPlaying && !pool.Contains(s))
            {
                s.GetComponent<AudioSource>().Stop();
                ReturnSound(s);
            }
        }
    }

    public bool isInstancePlaying(SoundType _type)
    {
        // GetComponentsInChildren skips inactive GameObjects by default, so a sound on an inactive
        // object is never reported as playing.
        Sound[] sounds = GetComponentsInChildren<Sound>();
        foreach(Sound s in sounds)
        {
            if (s.soundType == _type && s.GetComponent<AudioSource>().isPlaying)
                return true;
        }

        return false;
    }

    public void Stop(SoundType _type)
    {
        List<Sound> stopped = new List<Sound>();

        // Every playing instance is stopped, taken ones included, and returned once.
        foreach (Sound s in GetComponentsInChildren<Sound>())
        {
            if(s.soundType == _type && s.GetComponent<AudioSource>().isPlaying)
            {
                s.GetComponent<AudioSource>().Stop();
                stopped.Add(s);
            }
        }

        stopped.ForEach(ReturnSound);
    }

    public void MutePool() {
        _canPlay = false;
    }

    public void UnMutePool() {
        _canPlay = true;
    }
}
