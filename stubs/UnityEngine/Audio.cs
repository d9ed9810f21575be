// Stand-in for the Unity engine (not Unity itself): audio that plays nothing and records what
// would be heard; clips are named blank placeholders, the mixer keeps its values and snapshot.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioListener : Behaviour { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
            Host.Played.Add(name + ": " + (clip == null ? "nothing" : clip.name));
        }

        public void Stop() { isPlaying = false; }

        public void PlayOneShot(AudioClip shot)
        {
            if (shot == null)
                Debug.LogError("PlayOneShot was called with a null AudioClip.");
            else
                Host.Played.Add(name + ": " + shot.name);
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        /// <summary>
        /// Every mixer made, for the screen to show their values.
        /// </summary>
        internal static readonly List<AudioMixer> All = new List<AudioMixer>();

        internal readonly Dictionary<string, float> values = new Dictionary<string, float>();

        public AudioMixer() { All.Add(this); }

        public string snapshot { get; internal set; }

        public bool SetFloat(string name, float value)
        {
            values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) { return values.TryGetValue(name, out value); }
    }

    public class AudioMixerSnapshot : Object
    {
        public AudioMixer audioMixer;

        public void TransitionTo(float timeToReach)
        {
            audioMixer.snapshot = name;
            Host.Played.Add("snapshot: " + name);
        }
    }
}
