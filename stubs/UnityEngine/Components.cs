// A plain stand-in for the Unity engine: the built-in components the scripts use, keeping their values.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object { }
    public class Material : Object { }

    public class Renderer : Component
    {
        public Material material;
        public Bounds bounds => new(transform.position, transform.lossyScale);
    }

    public class Camera : Behaviour
    {
        public Ray ScreenPointToRay(Vector3 position) => new(transform.position, transform.forward);
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new();
        public float speed = 1f;
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.GetValueOrDefault(name);
        public void StopPlayback() { }
    }

    public class ParticleSystem : Component
    {
        bool emitting = true;
        public EmissionModule emission => new() { system = this };

        /// <summary>A handle that writes through to its system, as in Unity.</summary>
        public struct EmissionModule
        {
            internal ParticleSystem system;
            public bool enabled { get => system.emitting; set => system.emitting = value; }
        }
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
    }

    public class RectTransform : Component
    {
        public Vector2 anchoredPosition, sizeDelta;
    }

    public class AudioClip : Object
    {
        public float length;

        /// <summary>Seconds of a plain WAV file: its data size over its byte rate.</summary>
        internal static float Length(byte[] wav) => BitConverter.ToInt32(wav, 40) / (float)BitConverter.ToInt32(wav, 28);
    }

    public enum AudioRolloffMode { Logarithmic }

    public static class AudioListener
    {
        public static float volume = 1f;
        public static bool pause;
    }

    public class AudioSource : Behaviour
    {
        /// <summary>The name of the last clip played by any source, for the host's screen.</summary>
        public static string lastPlayed;
        public AudioClip clip;
        public float volume = 1f, spatialBlend, minDistance = 1f, maxDistance = 500f;
        public AudioRolloffMode rolloffMode;
        public bool ignoreListenerPause;
        bool paused;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            paused = false;
            lastPlayed = clip?.name ?? lastPlayed;
        }
        public void Pause()
        {
            paused = isPlaying;
            isPlaying = false;
        }
        public void UnPause()
        {
            isPlaying |= paused;
            paused = false;
        }
        public void Stop() => isPlaying = paused = false;
        public void PlayOneShot(AudioClip oneShot) => lastPlayed = oneShot?.name ?? lastPlayed;

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f)
        {
            var go = new GameObject("One shot audio") { transform = { position = position } };
            var source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = volume;
            source.Play();
            Object.Destroy(go, clip.length);
        }
    }
}

namespace UnityEngine.Audio
{
    /// <summary>Placeholder: Stats imports this namespace and uses nothing of it.</summary>
    public class AudioMixer { }
}

namespace UnityEngine.Rendering
{
    /// <summary>Placeholder: global imports this namespace and uses nothing of it.</summary>
    public class Volume { }
}
