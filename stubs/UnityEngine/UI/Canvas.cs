// Stand-in for the Unity engine: Canvas and CanvasGroup (namespace UnityEngine), keeping their state.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public int sortingOrder;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }
}
