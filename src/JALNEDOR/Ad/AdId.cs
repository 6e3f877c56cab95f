using System;
using UnityEngine;

namespace JALNEDOR.Ad
{
    [Serializable]
    public class AdId
    {
        [SerializeField]
        protected string android;  //AndroidのAdId

        [SerializeField]
        protected string iOS;  //iOSのAdId

        public string Id
        {
            get
            {
#if UNITY_IOS
                return iOS;
#else
                return android;
#endif
            }
        }
    }
}
