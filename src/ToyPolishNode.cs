/*
 * Serves as one list entry for the toy polishing window in three roles: a candidate base toy, a
 * candidate material, and a filled or empty material slot. Both initializers store the master and
 * user records, draw the shared icon, charm, stars and element through InitializeCommon, and then
 * set markers for their role. Clicks are passed back to ToyPolishWindow, which owns the selection.
 * Material entries also keep the chosen base so they can report how much charm they would add.
 */
using JALNEDOR.Json;
using UnityEngine;
using UnityEngine.UI;

public class ToyPolishNode : MonoBehaviour
{
    [SerializeField]
    private ToyPolishWindow toyPolishWindow = null;

    [SerializeField]
    private Image buildingImage = null;
    [SerializeField]
    private Text charmText = null;
    [SerializeField]
    private GameObject[] starObjects = null;
    [SerializeField]
    private Image elementImage = null;

    [SerializeField]
    private GameObject selectObject = null;
    [SerializeField]
    private GameObject filterObject = null;
    [SerializeField]
    private GameObject maxObject = null;

    public MstBuilding mstBuilding { get; private set; } = null;
    public UserBuildingData userBuilding { get; private set; } = null;

    public void InitializeSelectBase(MstBuilding mstBuilding, UserBuildingData userBuilding, bool isSelect)
    {
        this.mstBuilding = mstBuilding;
        this.userBuilding = userBuilding;

        InitializeCommon(mstBuilding, userBuilding);

        if (selectObject != null)
        {
            selectObject.SetActive(isSelect);
        }
        if (filterObject != null)
        {
            // A user charm of 50 or more marks the toy as already at its cap, and both the filter
            // and max markers follow it.
            filterObject.SetActive(userBuilding.charm >= MstData.MaxCharm);
        }
        if (maxObject != null)
        {
            maxObject.SetActive(userBuilding.charm >= MstData.MaxCharm);
        }
    }

    private void InitializeCommon(MstBuilding mstBuilding, UserBuildingData userBuilding)
    {
        buildingImage.gameObject.SetActive(mstBuilding != null);
        if (buildingImage.gameObject.activeSelf)
        {
            buildingImage.sprite = SpriteAtlasHolder.Instance.GetShopIcon(mstBuilding.id);
        }
        if (charmText != null)
        {
            // Displayed charm is master charm plus the user's polished charm, for example 30 + 12
            // shows 42.
            charmText.text = (mstBuilding.charm + userBuilding.charm).ToString();
        }
        if (starObjects != null)
        {
            for (int i = 0, count = starObjects.Length; i < count; i++)
            {
                // Shows the first rare stars: with rare 3 and five star objects, indices 0 to 2
                // are on and 3 to 4 are off.
                starObjects[i].SetActive(i < mstBuilding.rare);
            }
        }
        if (elementImage != null)
        {
            elementImage.sprite = SpriteAtlasHolder.Instance.GetElementIcon(mstBuilding.element);
        }
    }

    public void ClickSelectBase()
    {
        toyPolishWindow.ClickSelectBaseNode(mstBuilding, userBuilding);
    }

    public bool isSelect { get; set; } = false;
    [SerializeField]
    private Text addCharmText = null;

    public void InitializeSelectMaterial(MstBuilding mstBuilding, UserBuildingData userBuilding, MstBuilding baseMstBuilding)
    {
        this.mstBuilding = mstBuilding;
        this.userBuilding = userBuilding;
        this.baseMstBuilding = baseMstBuilding;

        InitializeCommon(mstBuilding, userBuilding);

        var addValue = GetPolishAddValue();
        // A zero gain, including an empty slot where every record is null, leaves the label blank
        // instead of showing "+0".
        addCharmText.text = addValue > 0 ? "+" + addValue.ToString() : string.Empty;
    }

    public void SetSelect(bool active)
    {
        isSelect = active;
        if (selectObject != null)
        {
            selectObject.SetActive(active);
        }
    }

    public void SetMax(bool active)
    {
        if (maxObject != null)
        {
            maxObject.SetActive(active);
        }
    }

    public void SetFilter(bool active)
    {
        if (filterObject != null)
        {
            filterObject.SetActive(active);
        }
    }

    public void ClickSelectMaterial()
    {
        toyPolishWindow.ClickSelectMaterialNode(this);
    }

    private MstBuilding baseMstBuilding = null;

    public int GetPolishAddValue()
    {
        // Returns 0 when any record is missing, so empty slots count for nothing in the window's
        // total.
        if (baseMstBuilding == null || mstBuilding == null || userBuilding == null)
        {
            return 0;
        }
        // The gain depends on the base, this material and the material's own polished charm.
        return MstData.GetPolishAddValue(baseMstBuilding, mstBuilding, userBuilding.charm);
    }
}
