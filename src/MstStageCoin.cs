/// <summary>
/// Holds the coin amounts for one stage and totals them for a result rank and a first-clear flag.
/// </summary>
public class MstStageCoin
{
    public int id;
    public int first;
    public int rank3;
    public int rank2;
    public int rank1;

    public MstStageCoin(int id, int first, int rank3, int rank2, int rank1)
    {
        this.id = id;
        this.first = first;
        this.rank3 = rank3;
        this.rank2 = rank2;
        this.rank1 = rank1;
    }

    /// <summary>
    /// Amounts are cumulative: a rank adds its own amount and every lower one, plus first when the
    /// flag is set. With rank3 30, rank2 20, rank1 10 and first 50, rank 2 on a first clear gives
    /// 80.
    /// </summary>
    public int GetCoin(int rank, bool first)
    {
        int result = 0;
        if (rank >= 3) result += this.rank3;
        if (rank >= 2) result += this.rank2;
        if (rank >= 1) result += this.rank1;
        if (first) result += this.first;
        return result;
    }
}
