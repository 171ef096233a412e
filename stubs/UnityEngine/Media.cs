// Stand-in for the Unity engine (not Unity itself): animator, sprites, audio, mixer and video. Nothing
// is drawn or heard: each remembers what it was given, for the example's screen.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Component
    {
        public readonly List<string> triggers = new List<string>();
        public readonly Dictionary<string, int> integers = new Dictionary<string, int>();
        public string state;
        public float normalizedTime;

        /// <summary>The method that the clip's end event calls on the object's scripts, after clipLength seconds.</summary>
        public string endEvent;
        public float clipLength;
        internal float age;
        internal bool ended;

        public void SetTrigger(string name) => triggers.Add(name);
        public void SetInteger(string name, int value) => integers[name] = value;

        public void Play(string stateName, int layer = -1, float normalizedTime = 0)
        {
            state = stateName;
            this.normalizedTime = normalizedTime;
        }
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1);
    }

    public class Texture : Object
    {
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool isPlaying;

        /// <summary>Names of the clips played, in order.</summary>
        public readonly List<string> played = new List<string>();

        public void Play()
        {
            isPlaying = true;
            played.Add(clip?.name);
        }

        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip oneShot) => played.Add(oneShot.name);
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        public readonly Dictionary<string, float> values = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            values[name] = value;
            return true;
        }
    }
}

namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
    }

    public class VideoPlayer : Component
    {
        public VideoClip clip;
        public RenderTexture targetTexture;
        public bool isPlaying;

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }
}
