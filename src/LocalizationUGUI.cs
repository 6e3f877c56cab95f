/*
 * Registers its Text with Localization under key whenever it is enabled, including in the editor
 * through ExecuteInEditMode. If no Text is assigned, it uses the Text on the same GameObject.
 * SetKey re-renders only for a non-empty key that differs from the current one.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class LocalizationUGUI : MonoBehaviour
{
    public Text text;

    public string key;

    private void OnEnable()
    {
        SetText();
    }

    private void SetText()
    {
        if ( text == null )
        {
            text = GetComponent<Text>();
        }

        Localization.SetLocalizationText( key, ref text );
    }

    public void SetKey( string key )
    {
        if ( string.IsNullOrEmpty( key ) || this.key == key )
        {
            return;
        }

        this.key = key;

        SetText();
    }
}
