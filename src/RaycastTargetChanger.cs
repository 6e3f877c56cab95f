#if UNITY_EDITOR
using UnityEditor;
#endif
using UnityEngine;
using UnityEngine.UI;

public class RaycastTargetChanger : MonoBehaviour
{
    [SerializeField]
    private Graphic[] graphics;

    ///<summary>
    ///リセットするとGraphicをすべて取得する
    ///</summary>
    private void Reset()
    {
        graphics = gameObject.GetComponentsInChildren<Graphic>(true);
    }

    ///<summary>
    ///GraphicのraycastTargetをtrueにする
    ///</summary>
    [ContextMenu("Enable")]
    public void Enable()
    {
        if (graphics == null) return;
        for (int i = 0, max = graphics.Length; i < max; i++)
        {
            if (graphics[i] == null) continue;
            graphics[i].raycastTarget = true;
        }
    }

    ///<summary>
    ///GraphicのraycastTargetをfalseにする
    ///</summary>
    [ContextMenu("Disable")]
    public void Disable()
    {
        if (graphics == null) return;
        for (int i = 0, max = graphics.Length; i < max; i++)
        {
            if (graphics[i] == null) continue;
            graphics[i].raycastTarget = false;
        }
    }
}
