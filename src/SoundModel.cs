/*
 * Serializable record pairing a sound's name, SoundName key, clip and volume.
 */
using UnityEngine;
using System;

[Serializable]
public class SoundModel
{
    public string strName;
    public  SoundName soundName;
    public AudioClip clip;
    public float volume = 1f;
    public SoundModel()
    {
    }
}
