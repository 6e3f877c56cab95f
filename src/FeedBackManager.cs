/*
 * Builds a feedback email and hands it to the device's mail app through a mailto link. Open fills
 * two parallel lists of localized topic captions and matching body descriptions, resets the labels
 * and loads the captions into the dropdown, so it must run before OpenMailer. OpenMailer checks
 * and normalizes the Gmail field, picks the description whose caption matches the selected topic,
 * and appends player ID, app version, OS, device model and language. The chosen dropdown index
 * survives between openings in dropDownIndex, and the destination address is kept in PlayerPrefs.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class FeedBackManager : MonoBehaviour 
{
    private const string MailAddressDfault = "feedback@studio.example";
    private const string MailAddressKey = "ContactManager.MailAddressKey";
    private const string NEW_LINE_STRING = "\n";
    private const string CAUTION_STATEMENT_BAR = "---------";
	[SerializeField] private GameObject		mailObject;
	[SerializeField] private Dropdown		dropdown;
	[SerializeField] private InputField		gmailInputField;    // Gmail入力欄
    [SerializeField] private Text           defaultLabel;
    [SerializeField] private Text           errorLabel;
    private Coroutine gmailErrorCoroutine;
    private const string ExampleGmail = "etc@gmail.com";
    private int nowSelectToggleIndex = 0;

    [SerializeField] private Window window;
    [SerializeField] RectTransform frame;

	private int dropDownIndex = 0;
    /// <summary>
    /// Stored in PlayerPrefs under MailAddressKey; until something sets it, the getter returns the
    /// default constant.
    /// </summary>
    public static string MailAddress
    {
        get { return PlayerPrefs.GetString(MailAddressKey, MailAddressDfault); }
        set { PlayerPrefs.SetString(MailAddressKey, value); }
    }

    /// <summary>
    /// Puts the localized placeholder text into defaultLabel, which OpenMailer later compares
    /// against to spot an untouched field, and hides any error left showing.
    /// </summary>
    public void SetText()
    {
        if (defaultLabel != null)
        {
            defaultLabel.text = Localization.GetText("t121");

        }
        if (errorLabel != null)
        {
            errorLabel.gameObject.SetActive(false);
        }
    }

    List<string> popUpList = new List<string>();
    List<string> descriptionList = new List<string>();

    /// <summary>
    /// Index i of popUpList and index i of descriptionList describe the same topic, so both lists
    /// must keep the same order and count for OpenMailer's caption lookup to work.
    /// </summary>
    public void Open()
    {
        popUpList.Clear();
        popUpList.Add(Localization.GetText("t122"));
        popUpList.Add(Localization.GetText("t123"));
        popUpList.Add(Localization.GetText("t124"));

        descriptionList.Clear();
        descriptionList.Add(Localization.GetText("t366"));
        descriptionList.Add(Localization.GetText("t367"));
        descriptionList.Add(Localization.GetText("t368"));


        // DropDownSet reads popUpList, so it has to run after the lists are filled.
        SetText();
        DropDownSet();
        window.openFlag = true;
    }

    /// <summary>
    /// Stopping the previous coroutine before starting a new one makes the label stay visible a
    /// full 2 seconds after the latest error, instead of being hidden early by an older timer.
    /// </summary>
    private void GmailError()
    {
        if (errorLabel != null)
        {
            errorLabel.gameObject.SetActive(true);

            if(gmailErrorCoroutine != null)
            {
                StopCoroutine(gmailErrorCoroutine);
            }

            gmailErrorCoroutine = StartCoroutine(GmailErrorTextDelete());
        }
    }

    private IEnumerator GmailErrorTextDelete()
    {
        yield return new WaitForSeconds(2.0f);
        errorLabel.gameObject.SetActive(false);
    }

    /// <summary>
    /// ドロップダウンに表示されている内容を件名に追加して、EMailソフトを起動します
    /// </summary>
    public void OpenMailer()
    {
        // Text equal to defaultLabel's text counts as empty input, like a null or empty string.
        if (gmailInputField == null || defaultLabel == null
            || gmailInputField.text == defaultLabel.text || string.IsNullOrEmpty(gmailInputField.text))
        {
            GmailError();
            return;
        }

        int atIndex = gmailInputField.text.IndexOf("@");

        if (atIndex > 0)
        {  
            gmailInputField.text = gmailInputField.text.Substring(0, atIndex);
            gmailInputField.text += "@gmail.com";
        }
        else if (atIndex == 0)
        {
            GmailError();
            return;
        }
        else
        {
            gmailInputField.text += "@gmail.com";
        }

        string subject = Application.productName;
        if (dropdown != null)
        {
            subject += " 【" + dropdown.captionText.text + "】";
        }

        string deviceModel = SystemInfo.deviceModel;

        // ご注意
        string attention = CAUTION_STATEMENT_BAR + Localization.GetText("t369") + "---------\n";

		string desc = string.Empty;
        // Finds the topic whose caption equals the dropdown's current caption. If none matches,
        // desc stays empty and the body starts with the caution block.
        for (int i= 0, max = popUpList.Count; i < max; i++) 
		{
            if (popUpList[i] == null)
            {
                continue;
            }

            if (popUpList[i] == dropdown.captionText.text)
            {
                desc = descriptionList[i];
                break;
            }
        }

        string body = desc;
		body += "\n\n" + attention + "\n";
        if (gmailInputField != null)
        {
            body += "Gmail    : " + gmailInputField.text + "\n";
        }

        if (!string.IsNullOrEmpty(SaveData.PublicId))
        {
            body += "ID       : " + SaveData.PublicId + "\n";
        }
        else
        {
            body += "ID       : null \n";
        }
        body += "Ver      : " + Application.version + "\n";
        body += "OS       : " + SystemInfo.operatingSystem + "\n";
        body += "Device   : " + deviceModel + "\n";
        body += "Language : " + Application.systemLanguage.ToString() + "\n";

        // Percent-encoding turns newlines, spaces and the 【】 brackets into valid mailto URI
        // characters.
        body = System.Uri.EscapeDataString(body);
        subject = System.Uri.EscapeDataString(subject);

        Application.OpenURL("mailto:" + MailAddress + "?subject=" + subject + "&body=" + body);
    }

    public void OnValueChangedDropDown(int result)
    {
    }

    public void OnValueChangedInputField(string result)
    {
    }

	public void OnValueChengeToggle(int index)
	{
        Debug.Log(index);
		nowSelectToggleIndex = index;
	}

    public void DropDownSet()
	{
        if(dropdown)
		{
			dropdown.options.Clear();

			for (int i = 0; i < popUpList.Count; i++)
			{
				dropdown.options.Add (new Dropdown.OptionData (popUpList [i]));
			}

            // Restores the index last saved by DropDownChange and writes the caption directly, so
            // the label shows the text even when the value does not change.
            dropdown.value          = dropDownIndex;
            dropdown.captionText.text = popUpList[dropdown.value];
		}
	}

	/// <summary>
	/// Saves the current selection so the next Open reselects it.
	/// </summary>
	public void DropDownChange()
	{
		dropDownIndex = dropdown.value;
	}
}
