/*
 * Counts down on each enable, showing 3, 2, 1 and 0 with a scale pulse 0.7 seconds apart, then
 * sets loadingStage and loads scene index 1. SetCountdown starts it by enabling the object, and
 * deactivating the object also ends the running coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DDDUI
{
    public class Countdown : MonoBehaviour
    {
        public bool loadingStage;

        Text number;
        int count;

        public void SetCountdown()
        {
            if (!gameObject.activeSelf)
                gameObject.SetActive(true);
        }

        public void DisableCountdown()
        {
            gameObject.SetActive(false);
        }

        void OnEnable()
        {
            number = GetComponent<Text>();
            StartCoroutine(StartCountdown());
            // The coroutine has already shown 3 and yielded, so this reset cannot overwrite the
            // true set at zero.
            loadingStage = false;
        }

        IEnumerator StartCountdown()
        {
            // Starts at 4 because the count drops before it is shown.
            count = 4;
            while (true)
            {
                count--;
                number.text = count.ToString();
                iTween.ScaleFrom(gameObject, Vector3.one * 1.2f, 0.5f);
                if (count == 0)
                {
                    loadingStage = true;
                    LoadNextScene();
                    yield break;
                }
                yield return new WaitForSeconds(0.7f);
            }
        }

        void LoadNextScene()
        {
            SceneLoader.LoadScene(1);
        }
    }
}
