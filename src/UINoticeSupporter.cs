/*
 * Registers every listed UINotice, including inactive children that Reset collects, before
 * refreshing any of them, so the All total counts each notice even when its Awake has not run.
 */
using UnityEngine;

/// <summary>
/// UI通知をサポートする。
/// </summary>
public class UINoticeSupporter : MonoBehaviour
{
    [SerializeField]
    private UINotice[] uINotice;

    void Reset()
    {
        uINotice = gameObject.GetComponentsInChildren<UINotice>(true);
    }

    void Start()
    {
        for (int i = 0, count = uINotice.Length; i < count; i++)
        {
			if (uINotice[i] == null) continue;
			uINotice[i].Register();
        }

        for (int i = 0, count = uINotice.Length; i < count; i++)
        {
			if (uINotice[i] == null) continue;
			uINotice[i].Refresh();
        }

    }
}
