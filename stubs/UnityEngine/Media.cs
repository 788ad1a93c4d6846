// A stand-in of the Unity engine API: audio, video, animation and particles. Nothing sounds or
// moves; each holds its values, and a clip counts as playing for its length.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    /// <summary>With playOnAwake it plays its clip when its object is enabled.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool playOnAwake = true;
        public bool loop;
        public float pitch = 1f;
        public float volume = 1f;
        private bool playing;
        private float startTime;

        public bool isPlaying => playing && (loop || (clip != null && Time.time < startTime + clip.length));

        private void OnEnable()
        {
            if (playOnAwake && clip != null)
            {
                Play();
            }
        }

        public void Play()
        {
            playing = true;
            startTime = Time.time;
        }

        public void Stop()
        {
            playing = false;
        }
    }

    public class AnimationClip : Object
    {
        public float length;
    }

    public class Animation : Behaviour
    {
        public AnimationClip clip;
        private bool playing;
        private float startTime;

        public bool isPlaying => playing && clip != null && Time.time < startTime + clip.length;

        public bool Play()
        {
            playing = true;
            startTime = Time.time;
            return clip != null;
        }
    }

    /// <summary>Holds its parameters and the state last played; there are no animation curves.</summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public string State { get; private set; } = "";
        public string LastTrigger { get; private set; } = "";
        public IReadOnlyDictionary<string, bool> Bools => bools;

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public bool GetBool(string name)
        {
            return bools.TryGetValue(name, out bool value) && value;
        }

        public void SetTrigger(string name)
        {
            LastTrigger = name;
        }

        public void Play(string stateName)
        {
            State = stateName;
        }
    }

    /// <summary>
    /// Plays for its duration, or until stopped when it loops; with playOnAwake it starts when its
    /// object is enabled. The host's scene sets these plainly, where the engine has its main module.
    /// </summary>
    public class ParticleSystem : Behaviour
    {
        public bool playOnAwake = true;
        public bool loop;
        public float duration = 5f;
        private bool playing;
        private float startTime;

        public bool isPlaying => playing && (loop || Time.time < startTime + duration);

        private void OnEnable()
        {
            if (playOnAwake)
            {
                Play();
            }
        }

        public void Play()
        {
            playing = true;
            startTime = Time.time;
        }

        public void Stop()
        {
            playing = false;
        }
    }
}

namespace UnityEngine.Audio
{
    /// <summary>Holds the levels set on it, by parameter name.</summary>
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> levels = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            levels[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return levels.TryGetValue(name, out value);
        }
    }
}

namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        public double length { get; }

        public VideoClip(string name, double length)
        {
            this.name = name;
            this.length = length;
        }
    }

    /// <summary>Plays its clip for the clip's length, then raises loopPointReached.</summary>
    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        public VideoClip clip;
        public event EventHandler loopPointReached;
        private bool playing;
        private float startTime;

        public bool isPlaying => playing;

        public double time => playing ? Time.time - startTime : 0;

        public void Play()
        {
            playing = true;
            startTime = Time.time;
        }

        public void Stop()
        {
            playing = false;
        }

        private void Update()
        {
            if (playing && clip != null && Time.time - startTime >= clip.length)
            {
                playing = false;
                loopPointReached?.Invoke(this);
            }
        }
    }
}
