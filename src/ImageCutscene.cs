using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;
using Rewired;

public class ImageCutscene : MonoBehaviour
{
    public UnityEvent AfterCutscene;
    public UnityEvent AfterCutsceneEnd;
    public UnityEvent AfterSkip;

    [System.Serializable]
    public class ImagePair
    {
        public string name;
        public Sprite image;
    }

    public ImagePair[] images;

    public string dialogueKey;
    public Image dialogueImage;
    public Text dialogueText;

    IEnumerable<Dialogue> dialogueToShow;

    public bool playOnlyInFirstScene;

    private void Start()
    {
        dialogueToShow = DialogueDB.list.Where(d => d.key == dialogueKey);
        // A SceneLoader in the scene means this is not the first scene, so every event fires at
        // once, and the cutscene is over and hidden, as if it were skipped.
        if (playOnlyInFirstScene && FindObjectOfType<SceneLoader>() != null)
        {
            AfterCutscene.Invoke();
            AfterCutsceneEnd.Invoke();
            AfterSkip.Invoke();
            cutsceneEnd = true;
            gameObject.SetActive(false);
        }
        else
            StartCoroutine(ShowImageCutscene());
    }

    string currentDialogueImage;

    bool cutsceneEnd;

    private void Update()
    {
        if (cutsceneEnd)
            return;

        // Any player's Smash button skips the cutscene; the flag stops the skip from running
        // again.
        if(ReInput.players.AllPlayers.Any(p => p.GetButton("Smash")))
        {
            cutsceneEnd = true;
            StopAllCoroutines();
            StartCoroutine(FadeCutscene());
            AfterSkip.Invoke();
        }
    }

    IEnumerator ShowImageCutscene()
    {
        bool first = true;

        dialogueImage.color = Color.black;
        dialogueText.color = Color.black;

        yield return new WaitForSeconds(0.1f);

        foreach (Dialogue d in dialogueToShow)
        {
            if (!first)
            {
                // The portrait fades out only when the speaker changes, so lines from the same
                // speaker keep it showing; a faded portrait is forgotten, so that its speaker's next
                // line fades it back in.
                if (d.speaker != currentDialogueImage)
                {
                    dialogueImage.DOColor(Color.black, 0.5f);
                    currentDialogueImage = null;
                }

                dialogueText.DOColor(Color.black, 0.5f);
                yield return new WaitForSeconds(0.5f);
            }

            first = false;

            if (!string.IsNullOrEmpty(d.speaker) && d.speaker != currentDialogueImage)
            {
                // Every speaker needs a matching ImagePair name, or First throws.
                dialogueImage.sprite = images.First(i => i.name == d.speaker).image;
                dialogueImage.DOColor(Color.white, 0.5f);
                currentDialogueImage = d.speaker;
            }

            dialogueText.text = d.text;
            dialogueText.DOColor(Color.white, 0.5f);
            yield return new WaitForSeconds(4.5f);
        }

        yield return new WaitForSeconds(0.5f);
        // Once the end fade has started, a Smash no longer skips.
        cutsceneEnd = true;
        StartCoroutine(FadeCutscene());
    }

    IEnumerator FadeCutscene()
    {
        Image img = GetComponent<Image>();
        // Running tweens are killed first so a skip midway through a fade-in doesn't fight the
        // fade-out.
        dialogueText.DOKill();
        dialogueImage.DOKill();
        dialogueText.DOColor(Color.clear, 0.3f);
        dialogueImage.DOColor(Color.clear, 0.3f);

        AfterCutscene.Invoke();
        yield return new WaitForSeconds(0.5f);

        img.DOColor(Color.clear, 1.0f);
        yield return new WaitForSeconds(1.0f);

        AfterCutsceneEnd.Invoke();

        gameObject.SetActive(false);
    }
}
