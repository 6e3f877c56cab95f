/*
 * Passes calls to Action on to whatever listeners are set on the serialized UnityEvent.
 */
using UnityEngine;
using UnityEngine.Events;

public class AnimationEvent : MonoBehaviour {

    public UnityEvent animationEvent;

    public void Action()
    {
        if(animationEvent != null)
        {
            animationEvent.Invoke();
        }
    }

}
