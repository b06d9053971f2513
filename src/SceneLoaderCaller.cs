/*
 * Exposes SceneLoader.LoadScene as an instance method, so UnityEvents can call it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoaderCaller : MonoBehaviour
{

    public void LoadScene(int sceneNumber)
    {
        SceneLoader.LoadScene(sceneNumber);
    }
}
