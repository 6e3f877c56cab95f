/*
 * Server answer of Incentive.SetDefaultIncentive.
 */
using JALNEDOR.Json;

namespace JALNEDOR
{
    public class IncentiveJson : JsonBase
    {
        public IncentiveDto incentive;
    }
}
