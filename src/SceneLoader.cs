/*
 * Runs scene transitions through a single lazily created loader, built from the "SceneLoader"
 * prefab in Resources and kept across scene loads. Each transition fades a full-screen image in,
 * loads the target scene asynchronously, then fades out through LoadSceneFinish, which clears
 * loadingScene and deactivates the loader. The fake load only fades out and back in without
 * loading. The ending variant fades to white and destroys the PlayerManager object. Tween
 * callbacks set the shared complete flag, and WaitForFade polls it each frame; loadingScene makes
 * overlapping requests return null.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
public class SceneLoader : MonoBehaviour
{
    public float fadeTime = 1.5f;
    [HideInInspector]
    public bool loadingScene;
    static SceneLoader _instance;
    /// <summary>
    /// Creates the loader from its prefab on first use, or again if the previous one was destroyed.
    /// </summary>
    public static SceneLoader instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject instanceGO = Instantiate(Resources.Load<GameObject>("SceneLoader"));
                _instance = instanceGO.GetComponent<SceneLoader>();
            }
            return _instance;
        }
    }

    int targetScene;
    Image img;
    bool complete;
    AsyncOperation operation;

    void Awake()
    {
        img = GetComponentInChildren<Image>();
        DontDestroyOnLoad(gameObject);
    }
   
    public static Coroutine FakeLoadScene()
    {
        if (instance.loadingScene)
        {
            return null;
        }
        // The loader deactivates itself after each transition, and coroutines cannot start on an
        // inactive object, so it is reactivated first.
        instance.gameObject.SetActive(true);
        MusicManager.FadeOutMusic();
        return instance.StartCoroutine(instance.FakeLoadSceneInstance());

    }

    public static Coroutine LoadScene(int sceneNumber)
    {
        if (instance.loadingScene)
        {
            return null;
        }
        instance.gameObject.SetActive(true);
        instance.targetScene = sceneNumber;
        MusicManager.FadeOutMusic();
        return instance.StartCoroutine(instance.LoadSceneInstance());
    }

    public static Coroutine LoadEndingScene()
    {
        if (instance.loadingScene)
        {
            return null;
        }
        instance.gameObject.SetActive(true);
        instance.targetScene = 2;
        // Unlike the other loads, this one does not fade out the music.
        return instance.StartCoroutine(instance.LoadEndingSceneInstance());
    }

    IEnumerator FakeLoadSceneInstance()
    {
        loadingScene = true;
        img.color = Color.clear;
        complete = false;
        img.DOColor(Color.black, fadeTime).OnComplete(() => complete = true);
        yield return StartCoroutine(WaitForFade());
        // Started without being waited on, so this coroutine finishes while the fade back in runs
        // on its own.
        StartCoroutine(LoadSceneFinish());
    }

    IEnumerator LoadSceneInstance()
    {
        loadingScene = true;
        img.color = Color.clear;
        complete = false;
        img.DOColor(Color.black, fadeTime).OnComplete(() => complete = true);
        yield return StartCoroutine(WaitForFade());
        operation = SceneManager.LoadSceneAsync(targetScene);
        yield return StartCoroutine(WaitForLoad());
        StartCoroutine(LoadSceneFinish());
    }

    IEnumerator LoadEndingSceneInstance()
    {
        loadingScene = true;
        img.color = Color.clear;
        complete = false;
        // The ending fades to white over 1 second after a 2 second pause, and fades back in over 1
        // second too.
        float originalFadeTime = fadeTime;
        fadeTime = 1f;
        yield return new WaitForSeconds(2f);
        img.DOColor(Color.white, fadeTime).OnComplete(() => complete = true);
        yield return StartCoroutine(WaitForFade());
        operation = SceneManager.LoadSceneAsync(targetScene);
        yield return StartCoroutine(WaitForLoad());
        // Runs only after the new scene has finished loading.
        Destroy(DDDControl.PlayerManager.instance.gameObject);
        // LoadSceneFinish deactivates the loader at its end, which stops this coroutine, so the usual
        // fade time comes back as soon as its fade back in has started, a frame later.
        StartCoroutine(LoadSceneFinish());
        yield return null;
        yield return null;
        fadeTime = originalFadeTime;
    }

    IEnumerator LoadSceneFinish()
    {
        // Waits one frame before fading back in.
        yield return null;
        complete = false;
        img.DOColor(Color.clear, fadeTime).OnComplete(() => complete = true);
        yield return StartCoroutine(WaitForFade());
        loadingScene = false;
        // Deactivating stops every coroutine still running on this object.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Yields before each check, so even a fade that completes instantly is noticed one frame
    /// later.
    /// </summary>
    IEnumerator WaitForFade()
    {
        while (true)
        {
            yield return null;
            if (complete)
            {
                yield break;
            }
        }
    }

    IEnumerator WaitForLoad()
    {
        while (true)
        {
            yield return null;
            if (operation.isDone)
            {
                yield break;
            }
        }
    }

}
