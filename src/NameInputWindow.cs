/*
 * Base of the name input windows: holds the input field and rejects an empty or all-blank name,
 * with the same test as the profile window.
 */
using UnityEngine;
using UnityEngine.UI;

public class NameInputWindow : MonoBehaviour
{
    [SerializeField]
    protected InputField nameInputField;

    /// <summary>名前が使えるか</summary>
    protected bool CheckName()
    {
        return !string.IsNullOrEmpty(nameInputField.text) && MstData.CheckEmptyString(nameInputField.text);
    }
}
