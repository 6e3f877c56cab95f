/*
 * Fires the button's click on mouse release only when the pointer moved less than rangeSize pixels
 * from where it was pressed, so drags do not count as clicks.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ButtonRectSet : Button
{
    private Vector3 mousePos = new Vector3();
    private float rangeSize = 40.0f;
    private bool isPressing = false;
    private PointerEventData pressEventData;
    public UnityEngine.Events.UnityEvent onLongPress = new UnityEngine.Events.UnityEvent();

    void Update()
    {
        if (Input.GetMouseButtonUp(0))
        {
            float distance = Vector3.Distance(mousePos, Input.mousePosition);//ボタンを押下した位置とボタンから指を離した位置を比較
            if (isPressing && distance < rangeSize)
            {
                // Calls the base handler with the press's event data, which invokes onClick.
                base.OnPointerClick(pressEventData);
            }
            isPressing = false;
        }
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        isPressing = true;//クリックイベント成立条件の確認に移行したことを知らす
        mousePos = Input.mousePosition;//クリックイベント成立条件の１つの目である、マウスのクリックされた位置を記録
        pressEventData = eventData;//ボタンを押したい場合にEventSystem（Standalone InputModule）が送る引数を記録
    }

    /// <summary>
    /// Left empty so the EventSystem's normal click never fires; clicks come only from Update.
    /// </summary>
    public override void OnPointerClick(PointerEventData eventData)
    {
        //何もしない
    }
}
