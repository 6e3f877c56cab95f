/*
 * Holds server-supplied gacha rows and performs weighted random draws over them. LoadGachaData
 * requests the rows, and its success callback replaces the static dataList and raises IsRoulette
 * if any row belongs to the roulette gacha. GetCategoryList groups a gacha's rows by piece_id,
 * draws one row per piece by piece_weight, and returns one GachaData per piece carrying that
 * piece's weight. GetWeightId then draws among those pieces by weight, and GetCategory combines
 * the two steps into a single prize.
 */
using System.Collections.Generic;
using UnityEngine;
using JALNEDOR.Json;


public class GachaManager : MonoBehaviour {

	/// <summary>
	/// Becomes true once loaded data holds a row whose gacha_id equals RouletteId; nothing in this
	/// class sets it back to false.
	/// </summary>
	public static bool IsRoulette = false;
	[System.Serializable]
	public class GachaDataList : JsonBase 
	{
		public List<GachaData> gachaDataList = new List<GachaData>();
	}

	[System.Serializable]
	public class GachaData
	{
		public int id = 1;
		public int gacha_id = 1;
		public int weight;
        public int piece_id;
        public int piece_weight;
		public string name;
		public int item_category;
		public int item_id;
		public int item_volume;
		public int need_ver;
	}

    /// <summary>
    /// One group of rows that share a piece_id. The lists id, piece_weight, category, itemId and
    /// itemNum grow together, so index k in each refers to the same source row.
    /// </summary>
    [System.Serializable]
    public class CategoryPiece
    {
        public float percentage;
        public List<int> id = new List<int>();
        public int gacha_id = 1;
        public int piece_id = -1;
        public List<int> piece_weight = new List<int>();
        public List<BuyManager.Category> category = new List<BuyManager.Category>();
        public List<int> itemId = new List<int>();
        public List<int> itemNum = new List<int>();
        public List<int> rare = new List<int>();
    }



	public const int RouletteId = 1;

	static List<GachaData> dataList = new List<GachaData>();

	public static void LoadGachaData(){
        new JsonController<GachaDataList>(JALNEDOR.Url.User("LoadGachaDataList"),
            LoadGachaDataSuccess,
            null,
            "generate_id", MainManager.User.GenerateId);
	}

	/// <summary>
	/// A null or empty response returns early, so the previously loaded dataList stays in use.
	/// </summary>
	private static void LoadGachaDataSuccess(GachaDataList jo){
		GachaDataList result = jo;
		if(result == null)return;
		if(result.gachaDataList == null || result.gachaDataList.Count <= 0)return;
		if(dataList != null || dataList.Count > 0)dataList.Clear();
		dataList = result.gachaDataList;
		for(int i = 0; i < dataList.Count; i ++){
			if(dataList[i].gacha_id == RouletteId){
				IsRoulette = true;
				break;
			}
		}
		return;
	}

    //当選カテゴリリストの取得
    public static GachaData GetCategory(int gachaId)
    {
        List<GachaData> categoryList = GetCategoryList(gachaId);
        int weightId = GetWeightId(categoryList);
        return weightId < 0 ? null : categoryList[weightId];
    }

    //当選抽選版リストを取得
    public static List<GachaData> GetCategoryList(int gachaId)
    {
        List<GachaData> categoryList = new List<GachaData>();

        if (dataList != null && dataList.Count > 0)
        {
            GachaData categoryData = null;

            List<CategoryPiece> categoryPiece = new List<CategoryPiece>();

            for (int i = 0, max = dataList.Count; i < max; i++)
            {
                //不具合対策
                if (dataList[i] == null) { continue; }

                if (gachaId == dataList[i].gacha_id)
                {
                    // Rows that need a newer app version than Post.AppVerCode, or that have no
                    // positive piece_id, are left out of the draw.
                    if(dataList[i].need_ver > Post.AppVerCode) { continue; }
                    if(dataList[i].piece_id <= 0) { continue; }

                    CategoryPiece category = new CategoryPiece();
                    int pieceIndex = -1; 
                    for (int j = 0, jMax = categoryPiece.Count; j < jMax; j++)
                    {
                        //不具合対策
                        if (categoryPiece[j] == null) { continue; }

                        if (dataList[i].piece_id == categoryPiece[j].piece_id)
                        {
                            pieceIndex = j;
                            break;
                        }
                    }

                    // The first row seen for a piece_id creates the group and sets its percentage
                    // from that row's weight; later rows only append to the parallel lists, so
                    // their weight is not used.
                    if (pieceIndex == -1)
                    {
                        category.id.Add(dataList[i].id);
                        category.gacha_id = dataList[i].gacha_id;
                        category.piece_id = dataList[i].piece_id;
                        category.piece_weight.Add(dataList[i].piece_weight);
                        category.category.Add((BuyManager.Category)dataList[i].item_category);
                        category.itemId.Add(dataList[i].item_id);
                        category.itemNum.Add(dataList[i].item_volume);
                        category.percentage = dataList[i].weight;
                        categoryPiece.Add(category);
                    }
                    else
                    {
                        categoryPiece[pieceIndex].id.Add(dataList[i].id);
                        categoryPiece[pieceIndex].piece_weight.Add(dataList[i].piece_weight);
                        categoryPiece[pieceIndex].category.Add((BuyManager.Category)dataList[i].item_category);
                        categoryPiece[pieceIndex].itemId.Add(dataList[i].item_id); 
                        categoryPiece[pieceIndex].itemNum.Add(dataList[i].item_volume);
                        categoryPiece[pieceIndex].rare.Add(dataList[i].need_ver);
                    }

                }
            }

            
            for (int pieceAmount = 0, pieceAmountMax = categoryPiece.Count; pieceAmount < pieceAmountMax; pieceAmount++)
            {
                //不具合対策
                if (categoryPiece[pieceAmount] == null) { continue; }



                int totalWeight = 0;

                if ( categoryPiece == null || categoryPiece.Count <= pieceAmount)
				{
					return new List<GachaData>();
				}

              
                    // The group's total piece weight is the upper bound for the first random draw.
                    for (int pieAmount = 0, pieAmountMax = categoryPiece[pieceAmount].piece_weight.Count; pieAmount < pieAmountMax; pieAmount++)
                    {
                        totalWeight += categoryPiece[pieceAmount].piece_weight[pieAmount];
                    }

                    int drawnIndex = 0;

                    // Each step draws a fresh value below the remaining weight. Example with
                    // weights [3,1]: the total is 4, so the first row wins when the draw is 0, 1
                    // or 2 (3 in 4). Otherwise the total drops to 1 and the second row wins, since
                    // 1 > 0. If all weights are 0, Random.Range(0, 0) returns 0, no check passes
                    // and drawnIndex stays 0.
                    for (int pieAmount = 0, pieAmountMax = categoryPiece[pieceAmount].piece_weight.Count; pieAmount < pieAmountMax; pieAmount++)
                    {
                        if (categoryPiece[pieceAmount].piece_weight[pieAmount] > Random.Range(0, totalWeight))
                        {
                            drawnIndex = pieAmount;
                            break;
                        }
                        totalWeight -= categoryPiece[pieceAmount].piece_weight[pieAmount];
                    }

                    // The result mixes the drawn row's item fields with the group-level piece
                    // weight (percentage), which GetWeightId uses for the second stage.
                    categoryData = new GachaData();
                    categoryData.id = categoryPiece[pieceAmount].id[drawnIndex];
                    categoryData.gacha_id = gachaId;
                    categoryData.item_category = (int)categoryPiece[pieceAmount].category[drawnIndex];
                    categoryData.item_id = categoryPiece[pieceAmount].itemId[drawnIndex];
                    categoryData.item_volume = categoryPiece[pieceAmount].itemNum[drawnIndex];
                    categoryData.piece_id = categoryPiece[pieceAmount].piece_id;
                    categoryData.piece_weight = categoryPiece[pieceAmount].piece_weight[drawnIndex];
                    categoryData.weight = (int)categoryPiece[pieceAmount].percentage;
                    categoryList.Add(categoryData);
                
            }
        }
        return categoryList;
    }

    //重り抽選
    public static int GetWeightId(List<GachaData> categoryList)
    {
        int totalWeight = 0;
        for (int i = 0, max = categoryList.Count; i < max; i++)
        {
            //不具合対策
            if (categoryList[i] == null) { continue; }

            totalWeight += categoryList[i].weight;
        }

        for (int i = 0, max = categoryList.Count; i < max; i++)
        {
            //不具合対策
            if (categoryList[i] == null) { continue; }

            if (categoryList[i].weight > Random.Range(0, totalWeight))
            {
                return i;
            }
            totalWeight -= categoryList[i].weight;
        }
        // Reached for an empty list (giving -1) or when no check passes, such as when every weight
        // is 0; in that case the last entry is chosen.
        return categoryList.Count - 1;
    }
}
