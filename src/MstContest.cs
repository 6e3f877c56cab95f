/*
 * Holds one row of contest master data and derives two things from it. The three score thresholds
 * give a rank array and a rank lookup, and the needElement text is parsed into NeedElement
 * entries. Both are recomputed from the current fields on every call.
 */
using System;
using System.Collections.Generic;

public class MstContest
{
	public int id;
	public int stageId;
	public int category;
	public string name;
	public int level;
	public int releaseId;

	public int needLevel;
    public string needElement;
	public int cat;
    public int building;
	public int gold;
	public int silver;
	public int bronze;

    public int bonus_element1;
    public int bonus_element2;

    public MstContest(
        int id,
        int stageId,
        int category,
        string name,
        int level,
        int releaseId,

        int needLevel,
        string needElement,
        int cat,
        int building,
        int gold,
        int silver,
        int bronze,
        int bonus_element1,
        int bonus_element2)
	{
		this.id = id;
		this.stageId = stageId;
		this.category = category;
		this.name = name;
		this.level = level;
		this.releaseId = releaseId;

        this.needLevel = needLevel;
        this.needElement = needElement;
		this.cat = cat;
        this.building = building;
		this.gold = gold;
		this.silver = silver;
		this.bronze = bronze;

        this.bonus_element1 = bonus_element1;
        this.bonus_element2 = bonus_element2;
	}

	/// <summary>
	/// Lists the thresholds in ascending order, so index 0 is bronze and index 2 is gold. A new
	/// array is built on every read.
	/// </summary>
	public int[] rank { get { return new int[] { this.bronze, this.silver, this.gold }; } }


    public List<NeedElement> GetNeedElement()
    {

        List<NeedElement> list = new List<NeedElement>();
        // A null or empty needElement gives an empty list, never null.
        if (string.IsNullOrEmpty(needElement)) return list;

        string[] elementSplit = needElement.Split(',');
        if (elementSplit == null || elementSplit.Length == 0) return list;

        int i, iMax;
        string[] elementValue;

        // One struct value is reused across the loop. Because NeedElement is a struct, Add stores
        // a copy, so the entries share no state.
        NeedElement nElement = new NeedElement();
        for (i = 0, iMax = elementSplit.Length; i < iMax; i++)
        {
            elementValue = elementSplit[i].Split('_');
            // Each comma-separated part needs an element and a count joined by an underscore. A
            // part like "7" is skipped, and "3_2_9" keeps only 3 and 2.
            if (elementValue == null || elementValue.Length < 2) continue;

            // A piece that fails to parse becomes 0, because TryParse writes 0 on failure, and the
            // entry is still added.
            int.TryParse(elementValue[0], out nElement.element);
            int.TryParse(elementValue[1], out nElement.num);
            nElement.level = this.needLevel;
            list.Add(nElement);
        }

        return list;
    }

    /// <summary>
    /// Checks from the highest threshold down, so the first one reached wins. With gold 300, silver
    /// 200 and bronze 100, a point of 250 gives 2 and a point of 99 gives 0.
    /// </summary>
    public int GetRank(int point)
    {
        if (this.gold <= point) return 3;
        if (this.silver <= point) return 2;
        if (this.bronze <= point) return 1;
        return 0;
    }

    public struct NeedElement
    {
        public int element;
        public int num;
        public int level;
    }
}
