/// <summary>
/// ユーザーが所持している建物情報
/// </summary>
[System.Serializable]
public class UserBuildingData : UserDataBase
{
    /// <summary>
    /// Keeps one owned building as a record that goes to and from an underscore-joined save string.
    /// UserDataBase.Restore hands each piece to SetValue by its position, and ConvertToString
    /// writes the same eleven fields in the same order, so the two must stay in step. Initialize,
    /// Erase and Transfer touch only the state fields. CompareSort orders records for list sorting.
    /// </summary>
    public int itemNo;      // item ID
    public int identity;    // 識別ID
    public int useFlag;     // 利用中の場所（掲示中/棚）
    public int x;           // X軸座標
    public int y;           // Y軸座標
    public int r;           // 回転
    public int charm;       // 魅力度
    /// <summary>
    /// お気に入りフラグ
    /// (0：非表示
    ///  1：通常
    ///  2：気に入る
    ///  3：最も気に入る)
    /// </summary>
    public int favorite;    // お気に入り

    /// <summary>
    /// item_type
    /// </summary>
    public int typeSort;    // sort by type

    public int value1;      // 備考1
    public int value2;      // 備考2

    public UserBuildingData()
    {
    }

    /// <summary>
    /// Leaves placement, charm, favorite and both value fields at 0.
    /// </summary>
    public UserBuildingData(int itemNo, int identity, int useFlag, int typeSort)
    {
        this.itemNo = itemNo;
        this.identity = identity;
        this.useFlag = useFlag;
        this.typeSort = typeSort;
    }

    /// <summary>
    /// The base constructor has already filled the fields by the time this body runs. The body is
    /// empty, so those values are not overwritten.
    /// </summary>
    public UserBuildingData(string data) : base(data)
    {
    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    public void Initialize()
    {
        // Marks the building unused with -1 and clears placement and charm. Unlike Erase, it keeps
        // favorite.
        this.useFlag = (int)UseFlag.Inventory;
        this.x = 0;
        this.y = 0;
        this.r = 0;
        this.charm = 0;
    }

    /// <summary>
    /// 識別IDが等しい建物情報から、値を転送するメソッド
    /// </summary>
    /// <param name="userBuilding"></param>
    public void Transfer(UserBuildingData userBuilding)
    {
        // Copies placement, charm and favorite only. The receiver keeps its own itemNo, identity,
        // typeSort and value fields.
        this.useFlag = userBuilding.useFlag;
        this.x = userBuilding.x;
        this.y = userBuilding.y;
        this.r = userBuilding.r;
        this.charm = userBuilding.charm;
        this.favorite = userBuilding.favorite;
    }

    /// <summary>
    /// 建物を破棄したときの処理
    /// </summary>
    public void Erase()
    {
        // Uses Relinquish, set apart from the -1 of Initialize, and also clears favorite.
        this.useFlag = (int)UseFlag.Relinquish;
        this.x = 0;
        this.y = 0;
        this.r = 0;
        this.charm = 0;
        this.favorite = 0;
    }

    /// <summary>
    /// 建物データをソートするメソッド
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    public static int CompareSort(UserBuildingData a, UserBuildingData b)
    {

        // Orders by itemNo, then typeSort, then identity, each ascending, and returns 0 only when
        // all three match. It fits the Comparison shape that List.Sort takes.
        if (a.itemNo < b.itemNo)
        {
            return -1;
        }
        else if (a.itemNo > b.itemNo)
        {
            return 1;
        }

        if (a.typeSort < b.typeSort)
        {
            return -1;
        }
        else if (a.typeSort > b.typeSort)
        {
            return 1;
        }
        if (a.identity < b.identity)
        {
            return -1;
        }
        else if (a.identity > b.identity)
        {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// ユーザーデータの情報をセットするメソッド
    /// </summary>
    /// <param name="value"></param>
    /// <param name="index"></param>
    protected override void SetValue(string value, int index)
    {
        // The index is the piece's position in the save string and must match the order in
        // ConvertToString. int.Parse throws on non-numeric text, and indexes above 10 are ignored.
        switch (index)
        {
            case 0:
                this.itemNo = int.Parse(value);
                break;
            case 1:
                this.identity = int.Parse(value);
                break;
            case 2:
                this.useFlag = int.Parse(value);
                break;
            case 3:
                this.x = int.Parse(value);
                break;
            case 4:
                this.y = int.Parse(value);
                break;
            case 5:
                this.r = int.Parse(value);
                break;
            case 6:
                charm = int.Parse(value);
                break;
            case 7:
                favorite = int.Parse(value);
                break;
            case 8:
                typeSort = int.Parse(value);
                break;
            case 9:
                value1 = int.Parse(value);
                break;
            case 10:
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
        // For itemNo 101, identity 5, useFlag -1, favorite 1, typeSort 2 and the rest 0, the
        // result is "101_5_-1_0_0_0_0_1_2_0_0". A minus sign is not a separator, so negative
        // values survive Restore.
        string result = this.itemNo.ToString();
        result = result + "_" + this.identity.ToString();
        result = result + "_" + this.useFlag.ToString();
        result = result + "_" + this.x.ToString();
        result = result + "_" + this.y.ToString();
        result = result + "_" + this.r.ToString();
        result = result + "_" + this.charm.ToString();
        result = result + "_" + this.favorite.ToString();
        result = result + "_" + this.typeSort.ToString();
        result = result + "_" + this.value1.ToString();
        result = result + "_" + this.value2.ToString();
        return result;
    }
}
