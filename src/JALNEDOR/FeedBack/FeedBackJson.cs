/*
 * Result type of the feedback Send request, carrying a single integer result.
 */
using JALNEDOR.Json;

namespace JALNEDOR.FeedBack {
	[System.Serializable]
	public class FeedBackJson : JsonBase
	{
        public int result;

        public FeedBackJson(int result)
        {
            this.result = result;
        }
	}
}
