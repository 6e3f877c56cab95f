/*
 * The Asset namespace, which CatManager imports; nothing in it is used yet.
 */
namespace Asset
{
    public static class AssetInfo
    {
    }
}
