/*
 * Keeps this UI element over a world object. LateUpdate projects the target plus offset to the
 * screen, then converts that point into the parent RectTransform's local space.
 */
using UnityEngine;

public class FollowObject : MonoBehaviour
{
    public Transform targetTrans;
    private RectTransform parentRectTrans;

    [SerializeField]
    private Camera uiCamera;

    public Vector3 offset = Vector3.zero;

    void Awake()
    {
        parentRectTrans = (RectTransform)transform.parent;
    }

    void LateUpdate()
    {
        if (targetTrans != null && parentRectTrans != null && uiCamera != null)
        {
            UpdateUiLocalPosFromTargetPos();
        }
    }

    void UpdateUiLocalPosFromTargetPos()
    {
        // ワールド座標をスクリーン座標に変換
        Vector3 screenPos = Camera.main.WorldToScreenPoint(targetTrans.position + offset);
        Vector2 localPos = Vector2.zero;
        // The world-to-screen step uses the main camera, while uiCamera is the canvas camera used
        // for this conversion.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(parentRectTrans, screenPos, uiCamera, out localPos);

        transform.localPosition = localPos;
    }

}
