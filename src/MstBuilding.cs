/// <summary>
/// Holds one row of building master data, with sixteen columns assigned unchanged to public fields,
/// plus a price derived from money. Callers read and may change the fields directly, because
/// nothing is checked.
/// </summary>
public class MstBuilding
{
    public int id;
    public int category;
    public int type;
    public int itemId;
    public string name;
    public int rare;
    public int moneyType;
    public int money;
    public int bottom;
    public int reverce;
    public int releaseLv;
    public int aniNo;
    public int newFlag;
    public int soundId;
    public int charm;
    public int element;

    public MstBuilding(int id, int category, int type, int itemId, string name, int rare, int moneyType, int money, int bottom, int reverce, int releaseLv, int aniNo, int newFlag, int soundId, int charm, int element)
    {
        this.id = id;
        this.category = category;
        this.type = type;
        this.itemId = itemId;
        this.name = name;
        this.rare = rare;
        this.moneyType = moneyType;
        this.money = money;
        this.bottom = bottom;
        this.reverce = reverce;
        this.releaseLv = releaseLv;
        this.aniNo = aniNo;
        this.newFlag = newFlag;
        this.soundId = soundId;
        this.charm = charm;
        this.element = element;
    }
    /// <summary>
    /// Integer division gives a tenth of money, rounded toward zero. For example, money 155 gives
    /// 15, and any money below 10 gives 0.
    /// </summary>
    public int salePrice { get { return this.money / 10; } }
}
