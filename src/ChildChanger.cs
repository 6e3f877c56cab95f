/*
 * Applies one shared local position or scale to a list of transforms, usually the object's direct
 * children, from Inspector context menu entries or from other code. Reset fills the list, and each
 * action walks it while skipping null entries, so a removed entry does not stop the rest.
 */
using UnityEngine;
using JALNEDOR;

public class ChildChanger : MonoBehaviour
{
    [SerializeField]
    private Transform[] transforms;
    [SerializeField]
    private Vector3 pos = Vector3.zero;
    [SerializeField]
    private Vector3 scl = Vector3.zero;

    ///<summary>
    ///リセットするとChildObjectをすべて取得する
    ///</summary>
    private void Reset()
    {
        // Only direct children are gathered, not grandchildren, and the array is rebuilt on every
        // Reset, which discards manual edits.
        transforms = new Transform[transform.childCount];
        for (int i = 0, max = transform.childCount; i < max; i++)
        {
            transforms[i] = transform.GetChild(i);
        }
    }

    ///<summary>
    ///代入されたChildObjectに代入されたポジションを足す
    ///</summary>
    [ContextMenu("AddPosition")]
    public void AddPosition()
    {
        if (transforms == null) return;
        for (int i = 0, max = transforms.Length; i < max; i++)
        {
            if (transforms[i] == null) continue;
            transforms[i].AddLocalPosition(pos);
        }
    }

    ///<summary>
    ///代入されたChildObjectにポジションを代入する
    ///</summary>
    [ContextMenu("SetPosition")]
    public void SetPosition()
    {
        if (transforms == null) return;
        for (int i = 0, max = transforms.Length; i < max; i++)
        {
            if (transforms[i] == null) continue;
            transforms[i].SetLocalPosition(pos);
        }
    }

    ///<summary>
    ///代入されたChildObjectに拡大縮小を代入する
    ///</summary>
    [ContextMenu("SetScale")]
    public void SetScale()
    {
        // With the default scl of zero, every listed object is scaled down to nothing.
        if (transforms == null) return;
        for (int i = 0, max = transforms.Length; i < max; i++)
        {
            if (transforms[i] == null) continue;
            transforms[i].SetLocalScale(scl);
        }
    }
}
