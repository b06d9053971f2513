/*
 * Creates the cutscene overlay on first use and serves it through static helpers. The first read
 * of instance loads the "Cutscene" prefab, parents it under the first Canvas found, zeroes its
 * offsets and leaves it inactive. Textboxes are kept per speaker and reused, the two letterbox
 * curtains slide in and out with DOTween, and the key hint switches between localized skippable
 * and unskippable strings. SetCurtain turns the object on before sliding, while HideCurtain only
 * slides the curtains back.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Candlelight.UI;

public class CutsceneCanvas : MonoBehaviour
{
    public RectTransform upperCurtain;
    public RectTransform lowerCurtain;
    public HyperText keyText;

    static CutsceneCanvas _instance;
    public static CutsceneCanvas instance
    {
        get
        {
            // A destroyed instance compares equal to null under Unity's overloaded operator, so it
            // is built again here.
            if (_instance != null)
                return _instance;

            Canvas canvas = FindObjectOfType<Canvas>();
            GameObject go = Instantiate(Resources.Load<GameObject>("Cutscene"));
            go.transform.SetParent(canvas.transform);
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            RectTransform rt = go.GetComponent<RectTransform>();
            // Zero offsets put the rect's edges exactly on its anchors.
            rt.offsetMax = Vector2.zero;
            rt.offsetMin = Vector2.zero;
            _instance = go.GetComponent<CutsceneCanvas>();
            // The overlay stays hidden until SetCurtain activates it.
            go.SetActive(false);
            return _instance;
        }
    }

    bool curtainActive;
    Dictionary<string, Textbox> boxes = new Dictionary<string, Textbox>();

    /// <summary>
    /// Lookup order: the speaker's own box, then any inactive box re-keyed to this speaker, then a
    /// new instance. For example, with {A: active, B: inactive}, speaker C takes B's box, which is
    /// then stored under C.
    /// </summary>
    public static Textbox GetTextbox(string speaker)
    {
        if (instance.boxes.ContainsKey(speaker))
            return instance.boxes[speaker];

        if(instance.boxes.Any(b => !b.Value.gameObject.activeSelf))
        {
            var kvp = instance.boxes.FirstOrDefault(b => !b.Value.gameObject.activeSelf);
            Textbox box = kvp.Value;
            instance.boxes.Remove(kvp.Key);
            instance.boxes.Add(speaker, box);
            return box;
        }

        GameObject go = Instantiate(Resources.Load<GameObject>("Textbox"));
        go.transform.SetParent(instance.transform);
        Textbox textbox = go.GetComponent<Textbox>();
        instance.boxes.Add(speaker, textbox);
        return textbox;
    }

    public static void ClearTextbox()
    {
        foreach (var kvp in instance.boxes)
            kvp.Value.gameObject.SetActive(false);
    }

    public static void SetCurtain()
    {
        // The flag stops a second call from snapping the curtains back and replaying the slide.
        if (instance.curtainActive)
            return;

        instance.gameObject.SetActive(true);
        instance.SetCurtainInstance();
    }

    public void SetCurtainInstance()
    {
        curtainActive = true;
        // Both curtains restart from zero, then move inward by their own height over one second
        // with snapping on. For example, with a height of 100 the upper curtain ends at -100 and
        // the lower at 100.
        upperCurtain.anchoredPosition = Vector2.zero;
        lowerCurtain.anchoredPosition = Vector2.zero;

        upperCurtain.DOAnchorPosY(-upperCurtain.sizeDelta.y, 1, true);
        lowerCurtain.DOAnchorPosY(lowerCurtain.sizeDelta.y, 1, true);
    }

    public static void HideCurtain()
    {
        if (!instance.curtainActive)
            return;

        instance.HideCurtainInstance();
    }

    public void HideCurtainInstance()
    {
        // Only the flag and the positions change; the object stays active after the curtains
        // return to zero.
        curtainActive = false;

        upperCurtain.DOAnchorPosY(0, 1, true);
        lowerCurtain.DOAnchorPosY(0, 1, true);
    }

    public static void SetSkippable()
    {
        instance.keyText.text = LangDB.dictionary["dialogueSkippable"];
    }

    public static void SetUnskippable()
    {
        instance.keyText.text = LangDB.dictionary["dialogueUnskippable"];
    }
}
