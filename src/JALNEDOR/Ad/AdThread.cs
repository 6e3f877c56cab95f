/*
 * An empty component on AdManager's persistent object; it only hosts AdManager's coroutines.
 */
using UnityEngine;

namespace JALNEDOR.Ad
{
    public class AdThread : MonoBehaviour
    {
    }
}
