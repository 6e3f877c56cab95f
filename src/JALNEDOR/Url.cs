/*
 * Addresses of the game server's APIs: base + "/" + group + "/" + api.
 */
namespace JALNEDOR
{
    /// <summary>
    /// Each method joins Base, its group and the api name; for example, Purchase("Verify") gives
    /// Base + "/Purchase/Verify". The api name is not escaped, so it must already be a plain path
    /// segment.
    /// </summary>
    public static class Url
    {
        /// <summary>
        /// Base has no trailing slash, because each group path begins with "/".
        /// </summary>
        private const string Base = "https://api.game.example";

        public static string User(string api) { return Base + "/User/" + api; }
        public static string Friend(string api) { return Base + "/Friend/" + api; }
        public static string Save(string api) { return Base + "/Save/" + api; }
        public static string FeedBack(string api) { return Base + "/FeedBack/" + api; }
        public static string History(string api) { return Base + "/History/" + api; }
        public static string General(string api) { return Base + "/General/" + api; }
        public static string Takeover(string api) { return Base + "/Takeover/" + api; }
        public static string Purchase(string api) { return Base + "/Purchase/" + api; }
        public static string Incentive(string api) { return Base + "/Incentive/" + api; }
    }
}
