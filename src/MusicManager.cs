using System.Collections;
using System.Linq;
using UnityEngine;

/// <summary>
/// Plays the scene's music by MusicClip name. The static calls do nothing in a scene without one.
/// </summary>
public class MusicManager : MonoBehaviour
{
    public MusicClip[] musicClips;
    public float fadeTime = 1f;

    static MusicManager instance;
    AudioSource source;

    void Awake()
    {
        instance = this;
        source = GetComponent<AudioSource>();
    }

    void Start()
    {
        SetInitialMusic();
    }

    /// <summary>
    /// The current floor's music where there are floors, else the scene's first clip, on a loop.
    /// </summary>
    public static void SetInitialMusic()
    {
        if (instance == null)
            return;
        if (FindObjectOfType<FloorManager>() != null)
            instance.Play(FloorManager.instance.currentFloorName, true);
        else
            instance.Play(instance.musicClips[0].name, true);
    }

    public static void PlayOnce(string name)
    {
        if (instance != null)
            instance.Play(name, false);
    }

    public static void FadeOutMusic()
    {
        if (instance != null)
            instance.StartCoroutine(instance.FadeOut());
    }

    void Play(string name, bool loop)
    {
        StopAllCoroutines();
        source.clip = musicClips.FirstOrDefault(music => music.name == name).clip;
        source.loop = loop;
        source.volume = 1;
        source.Play();
    }

    IEnumerator FadeOut()
    {
        float startVolume = source.volume;
        for (float t = 0; t < fadeTime; t += Time.deltaTime)
        {
            source.volume = startVolume * (1 - t / fadeTime);
            yield return null;
        }
        source.Stop();
    }
}
