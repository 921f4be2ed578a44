using System;
using UnityEngine;

[Serializable]
public class SoundItem
{
    public string Name;
    public AudioClip Clip;
}

/// <summary>
/// An effect queued to play at PlayTime.
/// </summary>
[Serializable]
public class SoundEvent
{
    public AudioClip Clip;
    public float PlayTime;
    public float Scale;
}

[Serializable]
public class SoundPack
{
    public SoundItem[] Items;

    /// <summary>
    /// Returns the clip's length, or 0 when no item has that name.
    /// </summary>
    public float Play(string name)
    {
        foreach (var item in Items)
        {
            if (item.Name == name)
            {
                ASound.PlayClip(item.Clip);
                return item.Clip.length;
            }
        }
        return 0;
    }
}
