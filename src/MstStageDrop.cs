/// <summary>
/// Holds one row of a stage drop table, turning two raw integer columns into a bool and an enum.
/// </summary>
public class MstStageDrop
{
    public int id;
    public int stageId;
    public bool first;
    public int needStar;
    public int rate;
    public BuyManager.Category itemCategory;
    public int itemId;
    public int relief;

    public MstStageDrop(int id, int stageId, int first, int needStar, int rate, int itemCategory, int itemId, int relief)
    {
        this.id = id;
        this.stageId = stageId;
        // Only the value 1 means true; 0, 2 or any other number gives false.
        this.first = (first == 1);
        this.needStar = needStar;
        this.rate = rate;
        // The raw number is cast straight to BuyManager.Category, so a value outside the enum is
        // kept as it is.
        this.itemCategory = (BuyManager.Category)itemCategory;
        this.itemId = itemId;
        this.relief = relief;
    }
}
