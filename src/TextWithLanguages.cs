/*
 * Fills a Text or HyperText label with the LangDB.dictionary entry for textCode. It refreshes the
 * label on enable and on every language change while enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using Candlelight.UI;
public class TextWithLanguages : MonoBehaviour
{
    public string textCode;

    Text text;

    private void Awake()
    {
        if(GetComponent<Text>() != null)
        {
            text = GetComponent<Text>();
        }
        // HyperText is assigned to a Text field, so it derives from Text; if both components are
        // found, the HyperText one wins.
        if(GetComponent<HyperText>() != null)
        {
            text = GetComponent<HyperText>();
        }
        text.text = LangDB.dictionary[textCode];
    }

    private void OnEnable()
    {
        // Subscribes only while enabled, so a label shown again takes the current language here.
        InGameLanguage.LangChangeEvent += LangChangeListener;
        // The listener ignores its argument, so null only triggers an immediate refresh.
        LangChangeListener(null);
    }

    private void OnDisable()
    {
        InGameLanguage.LangChangeEvent -= LangChangeListener;
    }

    void LangChangeListener(string newLang)
    {
        text.text = LangDB.dictionary[textCode];
    }
}
