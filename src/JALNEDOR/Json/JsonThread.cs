/*
 * Hidden persistent object that hosts the coroutines of the server calls.
 */
using UnityEngine;

namespace JALNEDOR.Json
{
    public class JsonThread : MonoBehaviour
    {
        /// <summary>
        /// The instance is created on first use by Instance; JsonController and TwitterController
        /// start their coroutines on it.
        /// </summary>
        private static JsonThread _instance;

        public static JsonThread Instance
        {
            get
            {
                if (_instance == null)
                {
                    GameObject gameObject = new GameObject("Json Thread");
                    // DontDestroyOnLoad keeps the object, and with it the running coroutines,
                    // alive across scene loads.
                    DontDestroyOnLoad(gameObject);
                    _instance = gameObject.AddComponent<JsonThread>();
                }
                return _instance;
            }
        }
    }
}
