/*
 * Plays one clip at a time from a list, using the single AudioSource on its object, reached
 * through the static instance set in Awake. Every Play overload ends in Play(int, float, bool),
 * with volume 1 and no looping unless these are given.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static SoundManager instance;

    public AudioClip[] _clips;

    /// <summary>
    /// Named clips: the value is the clip's index.
    /// </summary>
    public enum SoundType
    {
        Win = 0
    }

    void Awake()
    {
        instance = this;
    }

    public void Play(int i)
    {
        Play(i,1,false);

   
    }
    public void Play(int i, bool loop)
    {
        Play(i,1, loop);


    }
    public void Play(SoundType type, bool loop)
    {
        Play((int)type, loop);
    }
    public void Play(int i,float volume)
    {
        Play(i, volume,false);
    }

    /// <summary>
    /// Starting a clip replaces whatever the source was playing. Volumes above 1 are cut to 1, and
    /// i must be a valid index into _clips.
    /// </summary>
    public void Play(int i, float volume, bool loop)
    {
        var audioSource = gameObject.GetComponent<AudioSource>();
        audioSource.loop = loop;
        audioSource.clip = _clips[i];
        if (volume > 1)
        {
            volume = 1;
        }
        audioSource.volume = volume;
        audioSource.Play();
    }

    public void Stop()
    {
        var audioSource = gameObject.GetComponent<AudioSource>();
        audioSource.Stop();
    }


   

}
