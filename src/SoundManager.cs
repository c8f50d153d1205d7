/*
 * Plays audio either through a caller's AudioSource or through short-lived GameObjects that
 * destroy themselves when their clip ends. A null or missing clip falls back to a warning and an
 * error clip. SoundInfo pairs a clip with a volume for ChangeSound.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static AudioClip errorSound = global.GetSoundRaw("error");
    public static Dictionary<string, SoundInfo> SoundsBuffer = new()
    {
        ["error"] = new SoundInfo(global.GetSoundRaw("error"),1f),
    };

    /// <summary>
    /// Swaps the clip and volume and restarts playback from the start.
    /// </summary>
    public static void ChangeSound(AudioSource audioSource, SoundInfo data)
    {
        audioSource.clip = data.clip;
        audioSource.volume = data.volume;
        audioSource.Play();
    }

    /// <summary>
    /// Picks one clip at random. If the list is null or empty, it warns and returns false.
    /// </summary>
    public static bool PlaySound(List<AudioClip> clips, Vector3 pos, float volume = 1f)
    {
        bool Error()
        {
            global.WarningSound("No sounds");
            return false;
        }
        if (clips == null)
        {
            return Error();
        }
        if (clips.Count == 0)
        {
            return Error();
        }

        return PlaySound(clips[new System.Random().Next(clips.Count)], pos, volume);
    }
    /// <summary>
    /// A null clip only logs a warning here. PlaySoundTemp then plays errorSound and returns false.
    /// </summary>
    public static bool PlaySound(AudioClip clip, Vector3 pos, float volume = 1f, float spatialBlend = 0.8f, Transform parent = null)
    {
        if (clip == null)
        {
            global.WarningSound($"at {pos}");
        }
        return PlaySoundTemp(clip, pos, volume, spatialBlend, parent);
    }
    static bool PlaySoundTemp(AudioClip clip, Vector3 position, float volume = 1f, float spatialBlend = 1f, Transform parent = null)
    {
        if (clip == null)
        {
            AudioSource.PlayClipAtPoint(errorSound, position, volume);
            return false;
        }

        // A parent lets the sound follow a moving object, for example the camera in the death
        // sequence.
        GameObject tempAudioObject = new("TempAudio")
        {
            transform = { position = position, parent = parent }
        };

        AudioSource audioSource = tempAudioObject.AddComponent<AudioSource>();
        audioSource.clip = clip;
        audioSource.spatialBlend = spatialBlend;
        audioSource.volume = volume;
        audioSource.rolloffMode = AudioRolloffMode.Logarithmic;
        // Logarithmic falloff, capped at 100 units.
        audioSource.minDistance = 0;
        audioSource.maxDistance = 100;
        audioSource.Play();

        // The object is destroyed after clip.length seconds, once playback ends.
        Destroy( tempAudioObject, clip.length);

        return true;
    }
}

public class SoundsGroup
{
    public List<AudioClip> pickUp;
    public List<AudioClip> hit;
    public List<AudioClip> destroy;

    public SoundsGroup()
    {

    }

    public SoundsGroup(List<AudioClip> pickUp, List<AudioClip> hit, List<AudioClip> destroy)
    {
        this.pickUp = pickUp;
        this.hit = hit;
        this.destroy = destroy;
    }
}
public class SoundInfo
{
    public AudioClip clip;
    public float volume = 1f;
    public SoundInfo(AudioClip clip, float volume = 1f)
    {
        this.clip = clip;
        this.volume = volume;
    }
}
