/// <summary>
/// Holds one row of element bonus data for a category: one value each for two cats, a toy, a wall
/// and a floor, stored as given.
/// </summary>
public class ElementBonus
{
    public int category;
    public int cat1;
    public int cat2;
    public int toy;
    public int wall;
    public int floor;

    public ElementBonus(int category, int cat1, int cat2, int toy, int wall, int floor)
    {
        this.category = category;
        this.cat1 = cat1;
        this.cat2 = cat2;
        this.toy = toy;
        this.wall = wall;
        this.floor = floor;
    }
}
