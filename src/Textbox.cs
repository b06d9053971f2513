/*
 * Reveals a string one character at a time, typewriter style, while the box's audio source plays.
 * The box is repositioned every frame onto a world transform's canvas position. ShowString
 * prepares the text and starts the coroutine. Update follows the target and records an "Accept"
 * press from any player, which makes the coroutine show the full text at once. SetPosition must
 * run before the first Update, because Update reads the target's position.
 */
using DG.Tweening;
using Rewired;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Textbox : MonoBehaviour
{
    public Text text;
    public float charDelay = 0.05f;
    private string stringToShow;

    private Transform target;
    private bool userInput;
    private AudioSource source;

    private void Awake()
    {
        source = GetComponent<AudioSource>();
    }

    public Coroutine ShowString(string stringInput)
    {
        // Each '|' in the input becomes a line break.
        stringToShow = stringInput.Replace('|', '\n');
        return StartCoroutine(ShowStringCoroutine());
    }

    public void SetPosition(Transform targetTransform)
    {
        target = targetTransform;
        Update();
    }

    private void Update()
    {
        transform.localScale = Vector3.one;
        GetComponent<RectTransform>().anchoredPosition = Camera.main.GetCanvasPosition(target.position);
        foreach (var player in ReInput.players.GetPlayers(false))
        {
            if (player.GetButtonDown("Accept"))
            {
                userInput = true;
            }
        }
    }

    public IEnumerator ShowStringCoroutine()
    {
        // Clears any earlier press so an old input cannot skip this string.
        userInput = false;

        int skippingTo = -1;
        if (stringToShow.Length == 0) yield break;
        source.Play();
        for (int i = 1; i <= stringToShow.Length; i++)
        {
            if (skippingTo == -1 && stringToShow[i - 1] == '<')
            {
                // Skips to just past the last '>' in the whole string, so everything from the
                // first '<' to there appears in one step; in "a<b>c<d>e", i=2 sets 8 and the next
                // prefix shown is eight characters long.
                skippingTo = stringToShow.LastIndexOf('>') + 1;
                continue;
            }
            else if (skippingTo != -1 && skippingTo != i) continue;
            skippingTo = -1;
            if (userInput)
            {
                source.Stop();
                text.text = stringToShow;
                yield break;
            }
            // Shows the first i characters.
            text.text = stringToShow.Remove(i, stringToShow.Length - i);
            yield return new WaitForSeconds(charDelay);
        }
        source.Stop();
        text.text = stringToShow;
    }
}
