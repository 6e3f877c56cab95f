/*
 * The state of the ad configuration download that AdManager runs at start-up.
 */
namespace JALNEDOR.Ad
{
    public enum AdStatus
    {
        Loading,
        Loaded,
        FailedToLoad,
    }
}
