/*
 * Plays sound clips through the AudioSource on its own object. Awake stores the most recently
 * woken manager in the static instance, and SoundLibrary groups the clips set in the inspector.
 */
using UnityEngine;

[System.Serializable]
public class SoundLibrary
{
    public AudioClip noCoins;
    public AudioClip buyChar;
    public AudioClip click;
}

public class AudioManager : MonoBehaviour
{
    public static AudioManager instance;
    public SoundLibrary library;
    private AudioSource source;

    private void Awake()
    {
        instance = this;
        source = GetComponent<AudioSource>();
    }

    public void PlaySound2D(AudioClip clip)
    {
        source.PlayOneShot(clip);
    }
}
