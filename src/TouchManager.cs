/*
 * Sends the player's touch to the object under it. Each frame it reads touch 0, or the left mouse
 * button, and when the touch begins it takes the nearest collider under the point (a ray from
 * touchCamera). That object then gets TouchEventDown, TouchEventMove or TouchEventStationary each
 * frame while the touch is held (moved or not), and TouchEventUp when it ends, by SendMessage so
 * private and protected handlers are reached (CatManager, EmptyCollision, StationaryMove).
 */
using UnityEngine;

public class TouchManager : MonoBehaviour
{
    [SerializeField]
    Camera touchCamera;

    GameObject target;
    Vector3 lastPos;

    void Update()
    {
        TouchPhase phase;
        Vector3 pos = Input.mousePosition;
        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);
            phase = touch.phase;
            pos = touch.position;
        }
        else if (Input.GetMouseButtonDown(0)) phase = TouchPhase.Began;
        else if (Input.GetMouseButtonUp(0)) phase = TouchPhase.Ended;
        else if (Input.GetMouseButton(0)) phase = pos != lastPos ? TouchPhase.Moved : TouchPhase.Stationary;
        else return;
        lastPos = pos;

        switch (phase)
        {
            case TouchPhase.Began:
                RaycastHit hit;
                target = Physics.Raycast(touchCamera.ScreenPointToRay(pos), out hit) ? hit.collider.gameObject : null;
                Send("TouchEventDown");
                break;
            case TouchPhase.Moved:
                Send("TouchEventMove");
                break;
            case TouchPhase.Stationary:
                Send("TouchEventStationary");
                break;
            default:
                Send("TouchEventUp");
                target = null;
                break;
        }
    }

    void Send(string methodName)
    {
        if (target != null)
        {
            target.SendMessage(methodName, SendMessageOptions.DontRequireReceiver);
        }
    }
}
