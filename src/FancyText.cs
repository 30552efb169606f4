/*
 * Writes one string into both a TextMeshPro label and a plain Text label, then shows only one of
 * them. The TextMeshPro label is shown when the current localization language is listed in
 * _fancyLanguages. The choice is remade on enable and on every localization change.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using TMPro;
using System.Collections.Generic;

public class FancyText : MonoBehaviour
{
    public TextMeshProUGUI _fancyText;
    public Text _plainText;
    public List<string> _fancyLanguages;

    public string Text {
        get { return _fancyText.text; }
        set 
        { 
            _fancyText.text = value;
            _plainText.text = value;
        }
    }

    public void SetText(string value, params object[] args)
    {
        Text = string.Format(value, args);
    }

    private void Awake()
    {
        LocalizationManager.OnLocalizeEvent += OnLocalizeEvent;
    }

    private void OnDestroy()
    {
        LocalizationManager.OnLocalizeEvent -= OnLocalizeEvent;
    }

    private void OnEnable()
    {
        OnLocalizeEvent();
    }

    private void OnLocalizeEvent()
    {
        // An exact string match against LocalizationManager.CurrentLanguage.
        bool fancyText = _fancyLanguages.Contains(LocalizationManager.CurrentLanguage);
        _fancyText.gameObject.SetActive(fancyText);
        _plainText.gameObject.SetActive(!fancyText);
    }
}
