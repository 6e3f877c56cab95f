/*
 * The GlobalData namespace, which CatManager imports; nothing in it is used yet.
 */
namespace GlobalData
{
    public static class GlobalInfo
    {
    }
}
