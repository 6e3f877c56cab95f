/*
 * Server answer of the takeover calls. TransferData also returns the taken-over account in user.
 */
namespace JALNEDOR
{
    public class TakeoverJson : UserJson
    {
        public TakeoverDto takeover;
        public int result;
    }
}
