/*
 * Detects a double tap on empty space: the first tap opens a half-second window timed in Update. A
 * second tap inside it converts the current first touch's screen position to world coordinates and
 * passes it to doubleTouchAction.
 */
using UnityEngine;

public class EmptyCollision : MonoBehaviour {
    public Camera camera;

    bool touchFlag;
    float noneTouchTime;
    const float DoubleTouchForgiveTime = 0.5f;
    Vector3 pos;
    Touch touch;
    public System.Action<Vector3> doubleTouchAction;

    void Start() {
        Init(false);
    }

    void Init(bool touchFlag) {
        this.touchFlag = touchFlag;
        noneTouchTime = 0f;
    }

    void Update() {
        if (touchFlag) {
            noneTouchTime += Time.deltaTime;
            if (noneTouchTime >= DoubleTouchForgiveTime) {
                Init(false);
            }
        }
    }

    void TouchEventDown() {
        if (touchFlag) {
            pos = Vector3.zero;
            if (Input.touchCount > 0) {
                touch = Input.GetTouch(0);
                pos = touch.position;
            }
            // z = 10 is the distance from the camera used by ScreenToWorldPoint; afterwards z is
            // zeroed.
            pos.z = 10f;
            pos = camera.ScreenToWorldPoint(pos);
            pos.z = 0f;
            doubleTouchAction?.Invoke(pos);
            Init(false);
        } else {
            Init(true);
        }
    }
}
