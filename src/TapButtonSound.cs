/*
 * Plays the sound effect named by soundName when the attached UI element gets a left click or
 * touch, or a submit event from keyboard or controller navigation.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>ボタンを押したときのタッチ音。</summary>
public class TapButtonSound : MonoBehaviour, IPointerClickHandler, ISubmitHandler
{
    // SEの名前。
    [SerializeField]
    private string soundName = "TouchSound";

    // IPointerClickHandler
    public void OnPointerClick(PointerEventData eventData)
    {
        // 左クリックと通常のタッチのみ。
        if (eventData.button != PointerEventData.InputButton.Left) { return; }

        Play();
    }

    // ISubmitHandler。
    public void OnSubmit(BaseEventData eventData)
    {
        Play();
    }

    // SE再生。
    private void Play()
    {
        SoundManager.PlaySe(soundName, false);
    }
}
