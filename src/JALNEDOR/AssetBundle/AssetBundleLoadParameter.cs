/*
 * Where one bundle is downloaded from, its cache version, and the assets wanted from it (none
 * named means all of them).
 */
namespace JALNEDOR.AssetBundle
{
    public class AssetBundleLoadParameter
    {
        public string Url { get; private set; }
        public int Version { get; private set; }
        public string[] AssetNames { get; private set; }

        public AssetBundleLoadParameter(string url, int version, string[] assetNames)
        {
            Url = url;
            Version = version;
            AssetNames = assetNames;
        }
    }
}
