/*
 * Base of a promotion dialog. A promotion is shown until the player accepts it once: Last records
 * the accepted id in PlayerPrefs and Judge is false for that id from then on.
 */
using UnityEngine;

namespace JALNEDOR
{
    public class IncentiveController : MonoBehaviour
    {
        private const string LastKey = "JALNEDOR.Incentive.Last";

        public IncentiveDto IncentiveDto { get { return Incentive.DefaultIncentive; } }

        public bool Judge()
        {
            return IncentiveDto != null && PlayerPrefs.GetInt(LastKey, 0) != IncentiveDto.id;
        }

        public void Last()
        {
            PlayerPrefs.SetInt(LastKey, IncentiveDto.id);
            PlayerPrefs.Save();
        }

        public void OpenUrl()
        {
            Application.OpenURL(IncentiveDto.url);
        }
    }
}
