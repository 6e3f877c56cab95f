/*
 * Fills one slot of the contest theme window with a building, a cat or a background item, and
 * forwards taps to the owning theme window. Each node shows the item's icon and element icons, and
 * its charm with any contest bonus as "+n". It turns agreeObject on when an element matches the
 * contest's bonus element.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContestStageNode : MonoBehaviour
{
    [SerializeField]
    ContestStageThemeWindow themeWindow;

    [SerializeField]
    Image iconImage;
	[SerializeField]
    Text charmText;
	[SerializeField]
	Image elementImage;
	[SerializeField]
    GameObject agreeObject;

	[SerializeField]
	Image element2Image;

    public void Initialize()
    {
		iconImage.gameObject.SetActive(false);
		charmText.text = string.Empty;
		elementImage.gameObject.SetActive(false);
        agreeObject.SetActive(false);

        // element2Image may be unassigned, so it is checked before use here.
        if (element2Image != null)
        {
			element2Image.gameObject.SetActive(false);
        }
    }

	public void InitializeBuilding(MstBuilding mstBuilding, UserBuildingData userBuilding, MstContest mstContest, ElementBonus bonus)
    {
        InitializeBack(mstBuilding, mstContest);
        
		// The shown charm is the master charm plus the user's own building charm. bonus.toy is
		// added separately when the building's element equals bonus_element1. E.g. 10 + 5 with a
		// toy bonus of 3 reads "15+3"; with no match it reads "15".
		int charm = mstBuilding.charm;
        if (userBuilding != null)
        {
            charm += userBuilding.charm;
        }
		int bonusCharm = 0;
		if (mstContest.bonus_element1 == mstBuilding.element)
		{
			bonusCharm += bonus.toy;
		}

		charmText.text = charm + ((bonusCharm > 0) ? "+" + bonusCharm : string.Empty);
    }
    /// <summary>
    /// Sets the icon, element icon and agree marker but leaves the charm text empty;
    /// InitializeBuilding calls this first and then writes the charm.
    /// </summary>
    public void InitializeBack(MstBuilding mstBuilding, MstContest mstContest)
    {
        iconImage.gameObject.SetActive(true);
        iconImage.sprite = SpriteAtlasHolder.Instance.GetShopIcon(mstBuilding.id);
        charmText.text = string.Empty;
        elementImage.sprite = SpriteAtlasHolder.Instance.GetElementIcon(mstBuilding.element);
        elementImage.gameObject.SetActive(true);
        agreeObject.SetActive(mstContest.bonus_element1 == mstBuilding.element);
    }

	public void ClickToy()
	{
		themeWindow.ClickToyNode();
	}

	public void ClickWall() 
	{
		themeWindow.ClickWallNode();
	}
	
	public void ClickFloor() 
	{
		themeWindow.ClickFloorNode();
	}

	public void InitializeCat(MstCat mstCat, UserCatData userCat, MstContest mstContest, ElementBonus bonus)
    {
		iconImage.gameObject.SetActive(true);
        iconImage.sprite = SpriteAtlasHolder.Instance.GetCatIcon(mstCat.id);
		// Cats with a nonzero size are drawn at 0.75 scale.
		iconImage.transform.SetLocalScale((userCat.size == 0) ? 1f : 0.75f);

		elementImage.sprite = SpriteAtlasHolder.Instance.GetElementIcon(mstCat.element1);
		elementImage.gameObject.SetActive(true);

        element2Image.sprite = SpriteAtlasHolder.Instance.GetElementIcon(mstCat.element2);
		element2Image.gameObject.SetActive(true);

        // Charm comes from the level reached at the cat's stroke value, not from the master cat
        // entry.
        var mstLevel = MstData.GetMstLevelFromExp(userCat.stroke);
        agreeObject.SetActive(mstContest.bonus_element1 == mstCat.element1 || mstContest.bonus_element2 == mstCat.element2);

        // Each matching element adds its own bonus, so a cat matching both gets cat1 + cat2. E.g.
        // level charm 20 with bonuses 4 and 2 reads "20+6".
        int bonusCharm = 0;
		if (mstContest.bonus_element1 == mstCat.element1)
		{
			bonusCharm += bonus.cat1;
		}
		if (mstContest.bonus_element2 == mstCat.element2)
		{
			bonusCharm += bonus.cat2;
		}
		charmText.text = mstLevel.charm + ((bonusCharm > 0) ? "+" + bonusCharm : string.Empty);
    }

    public void ClickCat()
    {
		themeWindow.ClickCatNode();
    }
}
