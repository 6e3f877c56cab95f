/*
 * One help-menu entry: it shows the localized text for "h" plus its category number (category 3
 * reads "h3") and passes that category to HelpWindow.ClickNode when clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class HelpNode : MonoBehaviour 
{
    [SerializeField]
    private HelpWindow helpWindow;
    [SerializeField]
    private Text nameTet;

    private int category;

    public void Initialize(int category)
    {
        this.category = category;
        nameTet.text = Localization.GetText("h" + category.ToString());
    }

    public void Click()
    {
        helpWindow.ClickNode(category);
    }
}
