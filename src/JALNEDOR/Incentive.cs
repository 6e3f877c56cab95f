/*
 * Loads the promotion of another app that IncentiveController shows.
 */
using System;
using JALNEDOR.Json;

namespace JALNEDOR
{
    public static class Incentive
    {
        public static IncentiveDto DefaultIncentive { get; private set; }

        /// <summary>
        /// DefaultIncentive is set before success runs. After a failure it keeps its earlier value,
        /// which is null until some load succeeds.
        /// </summary>
        public static void SetDefaultIncentive(Action<IncentiveJson> success, Action failure)
        {
            new JsonController<IncentiveJson>(Url.Incentive("GetIncentive"), json =>
            {
                DefaultIncentive = json.incentive;
                // success may be null, in which case only DefaultIncentive is stored.
                if (success != null) success(json);
            }, failure, "generate_id", new User().GenerateId);
        }
    }
}
