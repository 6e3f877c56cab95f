/*
 * Asks the player to name a cat. Open clears the field and shows the cat's icon. Close writes the
 * name to the cat and raises finishEvent only when the inherited CheckName accepts the input.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CatNameInputWindow : NameInputWindow
{
    [SerializeField] private Window window;
    [SerializeField] private Image catImage;
    public UnityEvent finishEvent;
    
    private UserCatData userCat;

    public void Open(UserCatData userCat)
    {
        this.userCat = userCat;
        nameInputField.text = string.Empty;
        
        catImage.sprite = SpriteAtlasHolder.Instance.GetCatIcon(userCat.catNo);
        
        window.openFlag = true;
    }

    public void Close()
    {
        // If CheckName rejects the text, the window stays open and the cat keeps its old name.
        if (!CheckName()) return;

        userCat.name = nameInputField.text;
        window.openFlag = false;
        
        if(finishEvent!=null)finishEvent.Invoke();
    }
}
