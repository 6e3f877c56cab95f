/// <summary>
/// Holds one row of level master data: a level with its exp and charm values.
/// </summary>
public class MstLevel
{
	public int level;
	public int exp;
	public int charm;

	public MstLevel(int level, int exp, int charm)
	{
		this.level = level;
		this.exp = exp;
		this.charm = charm;
	}
}
