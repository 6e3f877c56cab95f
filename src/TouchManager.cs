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
    bool isTouch;
    Vector3 lastPos;

    void Update()
    {
        bool touch = Input.touchCount > 0 || Input.GetMouseButton(0);
        Vector3 pos = Input.touchCount > 0 ? (Vector3)Input.GetTouch(0).position : Input.mousePosition;

        if (touch && !isTouch)
        {
            RaycastHit hit;
            target = Physics.Raycast(touchCamera.ScreenPointToRay(pos), out hit) ? hit.collider.gameObject : null;
            Send("TouchEventDown");
        }
        else if (touch)
        {
            Send(pos != lastPos ? "TouchEventMove" : "TouchEventStationary");
        }
        else if (isTouch)
        {
            Send("TouchEventUp");
            target = null;
        }
        isTouch = touch;
        lastPos = pos;
    }

    void Send(string methodName)
    {
        if (target != null)
        {
            target.SendMessage(methodName, SendMessageOptions.DontRequireReceiver);
        }
    }
}
