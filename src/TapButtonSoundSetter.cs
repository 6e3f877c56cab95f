using UnityEngine;
using UnityEngine.UI;
#if UNITY_EDITOR
using UnityEditor;
#endif

public class TapButtonSoundSetter : MonoBehaviour
{
    ///<summary>
    ///リセットするとButtonをすべて取得し、TapButtonSoundがついていないButtonにはTapButtonSoundをつける
    ///</summary>
    private void Reset()
    {
        Button[] buttons = gameObject.GetComponentsInChildren<Button>(true);
        for (int i = 0, max = buttons.Length; i < max; i++)
        {
            TapButtonSound sound = buttons[i].GetComponent<TapButtonSound>();
            if (sound != null) continue;
            buttons[i].gameObject.AddComponent<TapButtonSound>();
        }
    }
}
