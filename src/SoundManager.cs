using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static SoundManager Instance;

    public List<SoundModel> sounds = new List<SoundModel>();

    public AudioSource audioSource;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Plays the sound of that name at its own volume times the given one.
    /// </summary>
    public void PlaySoundFx(SoundName soundName, float volume = 1f)
    {
        SoundModel sound = sounds.Find(s => s.soundName == soundName);
        if (sound != null)
        {
            audioSource.PlayOneShot(sound.clip, sound.volume * volume);
        }
    }
}
