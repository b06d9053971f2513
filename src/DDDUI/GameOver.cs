/*
 * Reacts to PlayerStatus's all-dead event. If a revive is possible, ShowContinue fades in the
 * background and counts from 5 to 0, polling for a revive during each number. CancelGameOver marks
 * a revive only while that window is open, and CheckRevive then hides the UI and stops the
 * countdown. Otherwise ShowGameOver runs a short slow motion before showing GameResult.
 * Overlapping slow motions share a counter, so sound pitch is lowered and restored only once.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace DDDUI
{
    public class GameOver : MonoBehaviour
    {

        public Image background;

        public Text youDied;
        public Text countdown;

        public bool hasRevived;

        private bool gameOverActivated;

        AudioSource[] sources;
        Dictionary<AudioSource, float> originalPitch;
        float slowMultiplier;
        float slowTime;
        int slowMotions;
        public float fadeTime = 2f;

        void Start()
        {
            PlayerStatus.instance.allDeadEvent += Play;
            // Plain assignment replaces any earlier handler, unlike the += subscription above.
            PlayerStatus.instance.cancelGameOverEvent = CancelGameOver;
        }

        void Play(bool ableToRevive)
        {
            if (ableToRevive)
                showingCoroutine = StartCoroutine(ShowContinue());
            else
                StartCoroutine(ShowGameOver());
        }

        void CancelGameOver()
        {
            if (gameOverActivated)
                hasRevived = true;
        }

        public void SetSlomo(float multiplier, float time)
        {
            slowMultiplier = multiplier;
            slowTime = time;
            StartCoroutine(SlowMotion());
        }

        void SlowSounds()
        {
            sources = FindObjectsOfType<AudioSource>();
            // Original pitches are saved so RestoreSounds can undo the 0.3 scaling. Sources
            // created later are not in the array and keep their pitch.
            originalPitch = sources.ToDictionary(s => s, s => s.pitch);
            foreach (var source in sources)
                source.pitch *= 0.3f;
        }

        void RestoreSounds()
        {
            foreach (var source in sources)
            {
                // Sources destroyed during the slow motion compare equal to null and are skipped.
                if (source == null)
                    continue;

                source.pitch = originalPitch[source];
            }
        }

        IEnumerator SlowMotion()
        {
            // Each call sets the scale, so the latest caller's multiplier wins. WaitForSeconds
            // counts scaled time, so 0.4 seconds at 0.2 lasts about 2 real seconds.
            Time.timeScale = slowMultiplier;
            // Overlapping slow motions slow the sounds once and restore them when the last ends.
            if (slowMotions++ == 0)
                SlowSounds();
            yield return new WaitForSeconds(slowTime);
            if (--slowMotions > 0)
                yield break;
            Time.timeScale = 1;
            RestoreSounds();
        }

        IEnumerator ShowGameOver()
        {
            slowMultiplier = 0.2f;
            slowTime = 0.4f;
            

            background.enabled = true;
            // From() fades from clear up to the image's current colour.
            background.DOColor(Color.clear, 0.4f).From();
            // Waits until this slow motion has finished before playing music and showing the
            // result.
            yield return StartCoroutine(SlowMotion());

            MusicManager.PlayOnce("gameover");
            GetComponentInChildren<GameResult>(true).gameObject.SetActive(true);
        }

        Coroutine showingCoroutine;

        IEnumerator ShowContinue()
        {
            gameOverActivated = true;

            background.enabled = true;
            background.DOColor(Color.clear, 1).From();
            yield return new WaitForSeconds(1);

            youDied.gameObject.SetActive(true);
            countdown.gameObject.SetActive(true);

            // The do-while shows 5, 4, 3, 2, 1 and 0, six numbers of about 0.66 seconds each, and
            // exits when the post-decrement test meets 0.
            int count = 5;

            do
            {
                countdown.text = count.ToString();
                iTween.ScaleFrom(countdown.gameObject, Vector3.one * 1.2f, 0.5f);

                // Waiting on CheckRevive pauses the countdown. On a revive, CheckRevive stops this
                // coroutine, so the lines after the loop never run.
                yield return StartCoroutine(CheckRevive());
            } while (count-- > 0);

            // The count has run out: a revive from now on no longer counts.
            gameOverActivated = false;
            youDied.gameObject.SetActive(false);
            countdown.gameObject.SetActive(false);

            MusicManager.PlayOnce("gameover");
            GetComponentInChildren<GameResult>(true).gameObject.SetActive(true);
        }

        float targetTime;

        IEnumerator CheckRevive()
        {
            // Each number opens a new 0.66-second window, and hasRevived is checked once per
            // frame.
            targetTime = Time.time + 0.66f;

            while(Time.time < targetTime)
            {
                if (hasRevived)
                {
                    gameOverActivated = false;
                    hasRevived = false;
                    youDied.gameObject.SetActive(false);
                    countdown.gameObject.SetActive(false);
                    background.enabled = false;

                    if (showingCoroutine != null)
                        StopCoroutine(showingCoroutine);
                    yield break;
                }

                yield return null;
            }

        }
    }
}
