/*
 * Runs the end-of-run result panel each time it is enabled. It removes every ReviveStandby, finds
 * GameProgress (or adds a debug one with the dungeon cleared), slides the panel in, then reveals
 * cleared-stage icons one by one and puts a cross on the first slot not reached. The buttons call
 * Continue, Restart or ToMainMenu: Continue reloads the saved state and floor, Restart reloads
 * scene 1 without the player status or progress, and ToMainMenu loads scene 0.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

namespace DDDUI
{
    public class GameResult : MonoBehaviour
    {
        public Sprite[] stageIconSprites;

        public Image[] stageIcons;

        public GameObject cross;

        public Text description;

        public Button continueButton;
        public Button retryButton;
        public Button exitButton;

        GameProgress progress;

        GameObject crossInstance;

        void OnEnable()
        {
            ReviveStandby[] standbys = FindObjectsOfType<ReviveStandby>();
            foreach (ReviveStandby s in standbys)
                Destroy(s.gameObject);

            progress = FindObjectOfType<GameProgress>();

            if (progress == null)
            {
                Debug.Log("No result found : entering debug mode");

                // Without a GameProgress, the panel adds one to itself, so the reveal still has
                // data.
                progress = gameObject.AddComponent<GameProgress>();
                progress.clearedStages.Add(GameProgress.Stages.dungeon);
            }

            description.text = string.Empty;

            StartCoroutine(ShowResult());
        }

        private void Update()
        {
            if (EventSystem.current.currentSelectedGameObject == null)
                return;
        }

        IEnumerator ShowResult()
        {
            // From() slides the panel from y 900 to its placed position with an OutBack overshoot.
            GetComponent<RectTransform>().DOAnchorPosY(900, 1).From().SetEase(Ease.OutBack);
            yield return null;
            continueButton.Select();
            // OnSelect is called directly in addition to Select, so the button's selected handling
            // runs at once.
            continueButton.OnSelect(null);

            yield return new WaitForSeconds(1);

            // Index i equal to the cleared count marks the first slot not reached. For example,
            // with 2 cleared and 4 icons, icons 0 and 1 are revealed and the cross goes on icon 2.
            // If the cleared count reaches the icon count, no cross is shown.
            for (int i = 0; i < stageIcons.Length; i++)
            {
                if (i == progress.clearedStages.Count && i != stageIcons.Length)
                {
                    crossInstance = Instantiate(cross);
                    crossInstance.transform.SetParent(stageIcons[i].transform, false);
                    crossInstance.transform.localPosition = Vector3.zero;
                    iTween.ScaleFrom(crossInstance, iTween.Hash("scale", Vector3.one * 1.5f, "time", 0.6f, "easetype", iTween.EaseType.easeOutElastic));
                    yield return new WaitForSeconds(0.6f);
                    break;
                }

                // A tutorial entry keeps the icon's default look, with no animation or wait.
                if(progress.clearedStages[i] == GameProgress.Stages.tutorial)
                    continue;

                // The sprite is indexed by the stage enum's integer value, so stageIconSprites
                // must follow GameProgress.Stages order.
                stageIcons[i].sprite = stageIconSprites[(int)progress.clearedStages[i]];
                stageIcons[i].color = Color.white;
                iTween.ScaleFrom(stageIcons[i].gameObject, iTween.Hash("scale", Vector3.one * 1.5f, "time", 0.6f, "easetype", iTween.EaseType.easeOutElastic));
                yield return new WaitForSeconds(0.6f);
            }
        }

        public void Continue()
        {
            // On the starting floor, Continue does the same as Restart.
            if (FloorManager._instance.FloorNum == FloorManager._instance.startFloor)
            {
                Restart();
                return;
            }

            Debug.Log(PlayerStatus.instance.playerGolds[0]);
            PlayerStatus.instance.progress.LoadState();
            FloorManager._instance.ReloadFloor();
            GetComponentInParent<GameOver>().background.enabled = false;
            Destroy(crossInstance);
            gameObject.SetActive(false);
        }

        public void Restart()
        {
            Destroy(PlayerStatus.instance.gameObject);
            // Only the GameProgress component is destroyed, not its GameObject.
            Destroy(progress);
            SceneLoader.LoadScene(1);
        }

        public void ToMainMenu()
        {
            Destroy(DDDControl.PlayerManager.instance.gameObject);
            SceneLoader.LoadScene(0);
        }
    }
}
