/// <summary>
/// Holds one row of cat master data: an id, a name, a disable value and two element columns, all
/// stored as given.
/// </summary>
public class MstCat
{
    public int id;
    public string name;
    public int disable;
    public int element1;
    public int element2;

    public MstCat(int id, string name, int disable, int element1, int element2)
    {
        this.id = id;
        this.name = name;
        this.disable = disable;
        this.element1 = element1;
        this.element2 = element2;
    }
}
