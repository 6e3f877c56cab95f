/*
 * Shows an incentive dialog filled from the controller's IncentiveDto. Start registers DefaultSet
 * with Incentive, and when that callback runs and Judge passes, the texts are set and the dialog
 * is shown. Yes calls Last and OpenUrl before hiding it, and No only hides it.
 */
using UnityEngine;
using UnityEngine.UI;
using JALNEDOR;

public class IncentiveManager2 : IncentiveController
{
    [SerializeField]
    private GameObject incentiveDialog;
    [SerializeField]
    private Text titleText;
    [SerializeField]
    private Text messageText;
    [SerializeField]
    private Text yesButtonText;
    [SerializeField]
    private Text noButtonText;

    void Start()
    {
        Incentive.SetDefaultIncentive(DefaultSet, null);
    }

    void DefaultSet(IncentiveJson ij)
    {
        if (Judge())
        {
            ShowDilog(this);
        }
    }

    private void ShowDilog(IncentiveController ic)
    {
        // DefaultSet passes this, so the texts come from this controller's IncentiveDto and not
        // from the IncentiveJson argument.
        IncentiveDto incentiveDto = ic.IncentiveDto;

        titleText.text = incentiveDto.title;
        messageText.text = incentiveDto.message;
        yesButtonText.text = incentiveDto.textOk;
        noButtonText.text = incentiveDto.textNg;
        incentiveDialog.gameObject.SetActive(true);
    }

    public void Yes()
    {
        Last();
        OpenUrl();
        incentiveDialog.gameObject.SetActive(false);
    }

    public void No()
    {
        incentiveDialog.gameObject.SetActive(false);
    }
}
