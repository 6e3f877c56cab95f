// Stand-in for the Unity engine: ScrollRect, a scroll view keeping its state.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public Vector2 velocity;
    }
}
