/*
 * Keeps a Text showing row ID of the localization table in the current language's column. It
 * refreshes when enabled and whenever LanguageManager.ChangeLanguage fires, and ID -1 leaves the
 * text untouched.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageCtrl : MonoBehaviour
{
    public int ID = -1;

    private Text ShowText;

    void Awake()
    {
        ShowText = GetComponent<Text>();
    }

    void OnEnable()
    {
        LanguageManager.ChangeLanguage += Check;
        Check();
    }
    void OnDisable()
    {
        LanguageManager.ChangeLanguage -= Check;

    }

    void Check()
    {
        if (ID == -1)
        {
            return;
        }

        // The column index is the LanguageType value, so column 0 is both the lookup key in
        // GetTextID and the first language's text.
        ShowText.text = LanguageManager.Array[ID][LanguageManager.LanguageID];
    }
}
