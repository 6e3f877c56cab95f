/*
 * A serializable holder for a list of ad parameter entries.
 */
namespace JALNEDOR.Ad
{
    [System.Serializable]
    public class AdInformation
    {
        public AdParameter[] adList;
        public AdInformation() { }
        public AdInformation(AdParameter[] adList) { this.adList = adList; }
    }
}
