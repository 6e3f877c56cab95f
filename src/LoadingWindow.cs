/*
 * A scene-wide access point to a loading window and an error window through static calls. The
 * instance registers itself in Start. Calls made before that, or when no instance exists, do
 * nothing.
 */
using UnityEngine;

public class LoadingWindow : MonoBehaviour {

    [SerializeField]
	private Window loadingWindow;
    [SerializeField]
    private Window errorWindow;

    private static LoadingWindow instance = null;

    private void Start()
    {
        instance = this;
    }

    public static void OpenLoad()
    {
        if (instance != null)
        {
            instance._OpenLoad();
        }
    }

    private void _OpenLoad()
    {
        loadingWindow.openFlag = true;
    }

    public static void CloseLoad()
    {
        if (instance != null)
        {
            instance._CloseLoad();
        }
    }

    private void _CloseLoad()
    {
        loadingWindow.openFlag = false;
    }

    public static void OpenError()
    {
        if (instance != null)
        {
            instance._OpenError();
        }
    }

    private void _OpenError()
    {
        errorWindow.openFlag = true;
    }
}
