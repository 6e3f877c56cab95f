/*
 * Holds the player's owned cats as a list of UserCatData records, each saved as an
 * underscore-joined string of fourteen fields. Each record is rebuilt through
 * UserDataBase.Restore, which passes every non-empty piece to SetValue by its position.
 * Initialize, Erase and Transfer reset or copy a cat's state but never its catNo, identity,
 * typeSort or value fields. The name is the one free-text field; a separator in it is written as a
 * full-width "＿", so it never changes how the rest of the string is read.
 */
using System.Collections.Generic;

/// <summary>
/// ユーザーが所持しているネコ情報
/// </summary>
[System.Serializable]
public class UserCat
{
    public List<UserCatData> data;
}

/// <summary>
/// One owned cat: the string constructor restores it from a save string, and ConvertToString writes
/// it back in the same field order.
/// </summary>
[System.Serializable]
public class UserCatData : UserDataBase
{
    public int catNo;       // ネコID
    public int identity;    // 識別ID
    public string name;     // 名前
    public int useFlag;     // ゲーム中かどうか？
    public int stroke;      // 撫でる経験
    public int charm;       // 魅力度
    public int size;        // 大きさ
    public int mix;         // 希少度
    public double wait;     // 待機時間

    /// <summary>
    /// 効果種別
    /// </summary>
    public int effectId;
    public int effectIdentity;

    /// <summary>
    /// item_type
    /// </summary>
    public int typeSort;    // sort by type

    public int value1;      // 備考1
    public int value2;      // 備考2

    public UserCatData()
    {
    }

    /// <summary>
    /// The first parameter becomes catNo. name stays null and the other fields stay 0.
    /// </summary>
    public UserCatData(int itemNo, int identity, int useFlag, int typeSort)
    {
        this.catNo = itemNo;
        this.identity = identity;
        this.useFlag = useFlag;
        this.typeSort = typeSort;
    }

    public UserCatData(string data) : base(data)
    {
    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    public void Initialize()
    {
        // Marks the cat unused with -1 and clears name, stroke, charm, size, mix, wait and both
        // effect fields.
        this.useFlag = (int)UseFlag.Inventory;
        this.name = string.Empty;
        this.stroke = 0;
        this.charm = 0;
        this.size = 0;
        this.mix = 0;
        this.wait = 0f;
        this.effectId = 0;
        this.effectIdentity = 0;
    }

    /// <summary>
    /// 識別IDが等しいネコから、値を転送するメソッド
    /// </summary>
    /// <param name="userCat"></param>
    public void Transfer(UserCatData userCat)
    {
        // Copies every state field. The receiver keeps its own catNo, identity, typeSort, value1
        // and value2.
        this.useFlag = userCat.useFlag;
        this.name = userCat.name;
        this.stroke = userCat.stroke;
        this.charm = userCat.charm;
        this.size = userCat.size;
        this.mix = userCat.mix;
        this.wait = userCat.wait;
        this.effectId = userCat.effectId;
        this.effectIdentity = userCat.effectIdentity;
    }

    /// <summary>
    /// ネコを破棄したときの処理
    /// </summary>
    public void Erase()
    {
        // Clears the same fields as Initialize, but sets useFlag to -2 instead of -1.
        this.useFlag = (int)UseFlag.Relinquish;
        this.name = string.Empty;
        this.stroke = 0;
        this.charm = 0;
        this.size = 0;
        this.mix = 0;
        this.wait = 0.0f;
        this.effectId = 0;
        this.effectIdentity = 0;
    }

    /// <summary>
    /// ユーザーデータの情報をセットするメソッド
    /// </summary>
    /// <param name="value"></param>
    /// <param name="index"></param>
    protected override void SetValue(string value, int index)
    {
        // The index follows the field order in ConvertToString, with the name at index 2.
        switch (index)
        {
            case 0:
                this.catNo = int.Parse(value);
                break;
            case 1:
                this.identity = int.Parse(value);
                break;
            case 2:
                this.name = value;
                break;
            case 3:
                this.useFlag = int.Parse(value);
                break;
            case 4:
                this.stroke = int.Parse(value);
                break;
            case 5:
                this.charm = int.Parse(value);
                break;
            case 6:
                this.size = int.Parse(value);
                break;
            case 7:
                this.mix = int.Parse(value);
                break;
            case 8:
                // Parsed as a double, although ConvertToString only ever writes an integer here.
                this.wait = double.Parse(value);
                break;
            case 9:
                this.effectId = int.Parse(value);
                break;
            case 10:
                this.effectIdentity = int.Parse(value);
                break;
            case 11:
                typeSort = int.Parse(value);
                break;
            case 12:
                value1 = int.Parse(value);
                break;
            case 13:
                value2 = int.Parse(value);
                break;
        }
    }

    /// <summary>
    /// ユーザーデータの文字列を連結するメソッド
    /// </summary>
    /// <returns></returns>
    public override string ConvertToString()
    {
        string result = this.catNo.ToString();
        result = result + "_" + this.identity.ToString();
        result += "_";
        // An empty or null name leaves two separators side by side, as in "3_8__0_...". On Restore
        // that empty piece is skipped, so name stays at its current value.
        if (!string.IsNullOrEmpty(this.name)) result += this.name.Replace(Separator, "＿");
        result = result + "_" + this.useFlag.ToString();
        result = result + "_" + this.stroke.ToString();
        result = result + "_" + this.charm.ToString();
        result = result + "_" + this.size.ToString();
        result = result + "_" + this.mix.ToString();
        // The cast truncates toward zero, so a wait of 12.7 is saved as 12 and the fraction is
        // lost.
        result = result + "_" + ((int)this.wait).ToString();
        result = result + "_" + this.effectId.ToString();
        result = result + "_" + this.effectIdentity.ToString();
        result = result + "_" + this.typeSort.ToString();
        result = result + "_" + this.value1.ToString();
        result = result + "_" + this.value2.ToString();
        return result;
    }
}
