/*
 * Opens and closes a dialog with one of several timed animations while fading a background image,
 * all through the openFlag property. Setting the flag shows the dialog, background and
 * endMyFillter, then starts a coroutine on a shared persistent host. The coroutine eases position
 * or scale each frame and ends in OpenComplete or CloseComplete, which clear isAnimated, fire the
 * UnityEvents and, on close, hide the dialog. Requests made while isAnimated is set are dropped.
 * An optional auto-close timer starts when an open completes.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Window : MonoBehaviour
{
    public enum AnimType
    {
        None,
        Scale,
        Slide_Up,
        Curtain,
        ScaleY
    }

    [SerializeField]
    GameObject window;

    [SerializeField]
    Image background;

    public GameObject endMyFillter;//開閉の完了時に非表示になる

    private RectTransform windowTransform;

    /// <summary>
    /// When window is unassigned, the getter falls back to this GameObject and takes the open state
    /// from its current activity.
    /// </summary>
    public bool openFlag
    {
        get
        {
            if(window == null)
            {
                window = gameObject;
                openFlagValue = window.activeSelf;
            }
            if (windowTransform == null)
            {
                windowTransform = window.transform as RectTransform;
            }

            return openFlagValue;
        }
        set
        {
            // A request made during an animation is ignored, not queued.
            if (isAnimated) return;

            if (window == null)
            {
                window = gameObject;
            }
            if (windowTransform == null)
            {
                windowTransform = window.transform as RectTransform;
            }

            // 開ける必要がない場合はスルー
            if (window.activeSelf == value) return;

            // The skip test above uses actual activity, not openFlagValue, so a dialog activated
            // elsewhere counts as open.
            openFlagValue = value;

            if (!window.activeSelf) window.SetActive(true);
            if (background != null) background.gameObject.SetActive(true);
            // Background and endMyFillter are shown for both directions; both completion methods
            // hide endMyFillter again.
            if (endMyFillter != null) endMyFillter.gameObject.SetActive(true);

            // animCount restarts here so every animation runs for the full animTime.
            animCount = 0f;
            isAnimated = true;

            // One static host serves all windows and survives scene loads. Coroutines run there
            // keep going even if this window's own GameObject is deactivated.
            if (coroutineObject == null)
            {
                var threadObject = new GameObject("WindowThread");
                DontDestroyOnLoad(threadObject);
                coroutineObject = threadObject.AddComponent<WindowThread>();
            }

            // The animation type is read once, here, which is what lets Open(AnimType) and
            // Close(AnimType) swap it for a single call.
            switch (value ? openAnimType : closeAnimType)
            {
                case AnimType.Scale:
                    coroutineObject.StartCoroutine(UpdateScaleAnim(value));
                    break;
                case AnimType.Slide_Up:
                    coroutineObject.StartCoroutine(UpdateSlideUpAnim(value));
                    break;
                case AnimType.Curtain:
                    coroutineObject.StartCoroutine(UpdateCurtainAnim(value));
                    break;
                case AnimType.ScaleY:
                    coroutineObject.StartCoroutine(UpdateScaleYAnim(value));
                    break;
                default:
                    // With None, an opening dialog snaps to anchored (0, 0) at scale 1 and
                    // completes in the same call, and a closing dialog completes at once.
                    if (value)
                    {
                        if (windowTransform != null)
                        {
                            windowTransform.SetAnchoredPosition(0f, 0f);
                        }
                        else
                        {
                            window.transform.SetLocalPosition(0f, 0f);
                        }
                        window.transform.SetLocalScale(1f);
                        OpenComplete();
                    }
                    else
                    {
                        CloseComplete();
                    }
                    break;
            }

        }
    }

    [SerializeField]
    private float animTime = 0.5f;
    [SerializeField]
    private float maxAlpha = 0.7f;
    [SerializeField]
    private AnimType openAnimType;
    [SerializeField]
    private AnimType closeAnimType;
    [SerializeField]
    private bool ignoreTimeScale = false;
    private float animCount = 0f;

    [SerializeField]
    private float autoCloseTime = 0f;
    private float autoCloseCount = 0f;

    /// <summary>
    /// Off-screen distances in UI units, used by the slide and curtain animations.
    /// </summary>
    const float OutScreenX = 450f;
    const float OutScreenY = 800f;

    /// <summary>
    /// An empty MonoBehaviour whose only job is to host coroutines.
    /// </summary>
    private static WindowThread coroutineObject = null;
    private class WindowThread : MonoBehaviour
    {
    }

    public UnityEvent openCompleteEvent;
    public UnityEvent closeCompleteEvent;

    bool isAnimated = false;
    bool openFlagValue = false;

    System.Collections.IEnumerator UpdateScaleAnim(bool isOpen)
    {
        float start = isOpen ? 0f : 1f;
        float finish = isOpen ? 1f : 0f;
        // rate is elapsed time over animTime. With animTime 0.5 and 0.02 s frames it reaches 1
        // after 25 frames, and it may pass 1 on the last frame, so the end values are set again
        // after the loop.
        while (animCount < animTime)
        {
            // ignoreTimeScale switches to unscaled time, so the animation still runs while
            // Time.timeScale is 0.
            if (ignoreTimeScale == false)
            {
                animCount += Time.deltaTime;
            }
            else
            {
                animCount += Time.unscaledDeltaTime;
            }
            var rate = animCount / animTime;
            window.transform.SetLocalScale(isOpen ? Ease.OutBack(start, finish, rate) : Ease.InBack(start, finish, rate));

            // The background fades with rate and reaches maxAlpha, 0.7 by default, when fully
            // open.
            SetBackAlpha(isOpen ? rate : 1f - rate);

            yield return null;
        }
        window.transform.SetLocalScale(finish);
        SetBackAlpha(finish);
        if (isOpen)
            OpenComplete();
        else
            CloseComplete();
    }

    System.Collections.IEnumerator UpdateSlideUpAnim(bool isOpen)
    {
        // Opening rises from 800 units below the anchor to 0, and closing sinks back down.
        float start = isOpen ? (-OutScreenY) : 0f;
        float finish = isOpen ? 0f : (-OutScreenY);
        while (animCount < animTime)
        {
            if (ignoreTimeScale == false)
            {
                animCount += Time.deltaTime;
            }
            else
            {
                animCount += Time.unscaledDeltaTime;
            }
            var rate = animCount / animTime;

            // A RectTransform moves by anchored position; any other transform moves by local
            // position.
            if (windowTransform != null)
            {
                windowTransform.SetAnchoredPositionY(isOpen ? Ease.OutBack(start, finish, rate) : Ease.InBack(start, finish, rate));
            }
            else
            {
                window.transform.SetLocalPositionY(isOpen ? Ease.OutBack(start, finish, rate) : Ease.InBack(start, finish, rate));
            }

            SetBackAlpha(isOpen ? rate : 1f - rate);

            yield return null;
        }

        if (windowTransform != null)
        {
            windowTransform.SetAnchoredPositionY(finish);
        }
        else
        {
            window.transform.SetLocalPositionY(finish);
        }

        SetBackAlpha(isOpen ? 1f : 0f);

        if (isOpen)
            OpenComplete();
        else
            CloseComplete();
    }

    System.Collections.IEnumerator UpdateCurtainAnim(bool isOpen)
    {
        // The curtain drops from 800 units above to 0 on open and rises back on close, eased in
        // and out both ways.
        float start = isOpen ? OutScreenY : ( 0f);
        float finish = isOpen ? 0f : OutScreenY;
        while (animCount < animTime)
        {
            if (ignoreTimeScale == false)
            {
                animCount += Time.deltaTime;
            }
            else
            {
                animCount += Time.unscaledDeltaTime;
            }
            var rate = animCount / animTime;

            if (windowTransform != null)
            {
                windowTransform.SetAnchoredPositionY(Ease.InOutQuart(start, finish, rate));
            }
            else
            {
                window.transform.SetLocalPositionY(Ease.InOutQuart(start, finish, rate));
            }

            SetBackAlpha(isOpen ? rate : 1f - rate);

            yield return null;
        }

        if (windowTransform != null)
        {
            windowTransform.SetAnchoredPositionY(finish);
        }
        else
        {
            window.transform.SetLocalPositionY(finish);
        }

        SetBackAlpha(isOpen ? 1f : 0f);

        if (isOpen)
            OpenComplete();
        else
            CloseComplete();
    }

    System.Collections.IEnumerator UpdateScaleYAnim(bool isOpen)
    {
        float start = isOpen ? 0f : 1f;
        float finish = isOpen ? 1f : 0f;
        while (animCount < animTime)
        {
            if (ignoreTimeScale == false)
            {
                animCount += Time.deltaTime;
            }
            else
            {
                animCount += Time.unscaledDeltaTime;
            }
            var rate = animCount / animTime;

            // Only the Y scale changes, so the dialog unfolds vertically.
            window.transform.SetLocalScaleY(Ease.InOutQuart(start, finish, rate));

            SetBackAlpha(isOpen ? rate : 1f - rate);

            yield return null;
        }
        window.transform.SetLocalScaleY(finish);
        SetBackAlpha(isOpen ? 1f : 0f);
        if (isOpen)
            OpenComplete();
        else
            CloseComplete();
    }

    void SetBackAlpha(float rate)
    {
        // Keeps the background colour and sets its alpha to rate times maxAlpha.
        if (background != null)
            background.color = new Color(background.color.r, background.color.g, background.color.b, rate * maxAlpha);
    }

    void OpenComplete()
    {
        SetBackAlpha(1f);
        isAnimated = false;
        // Auto-close restarts from autoCloseTime on every completed open, and a value of 0
        // disables it.
        autoCloseCount = autoCloseTime;
        if (endMyFillter != null) endMyFillter.gameObject.SetActive(false);
        if (openCompleteEvent != null)
        {
            openCompleteEvent.Invoke();
        }
    }

    void CloseComplete()
    {
        SetBackAlpha(0f);
        isAnimated = false;
        // On close, the dialog and background are hidden only after the animation ends.
        window.SetActive(false);
        if (background != null) background.gameObject.SetActive(false);
        if (endMyFillter != null) endMyFillter.gameObject.SetActive(false);
        if (closeCompleteEvent != null)
        {
            closeCompleteEvent.Invoke();
        }
    }

    public void Open()
    {
        openFlag = true;
    }

    /// <summary>
    /// Overrides the open animation for this one call, then restores the configured type.
    /// </summary>
    public void Open(AnimType animType)
    {
        AnimType temp = openAnimType;
        openAnimType = animType;
        openFlag = true;
        openAnimType = temp;
    }

    public void Close()
    {
        openFlag = false;
    }

    public void Close(AnimType animType)
    {
        var temp = closeAnimType;
        closeAnimType = animType;
        openFlag = false;
        closeAnimType = temp;
    }

    private void Update()
    {
        // Counts down in scaled time even when ignoreTimeScale is set. With autoCloseTime 3, the
        // dialog closes about 3 seconds after the open completes.
        if(autoCloseCount > 0f)
        {
            autoCloseCount -= Time.deltaTime;
            if(autoCloseCount < 0f)
            {
                autoCloseCount = 0f;
                Close();
            }
        }
    }

    /// <summary>
    /// Takes effect at the next completed open, when the value is copied into the countdown.
    /// </summary>
    public void SetAutoCloseTime(float time)
    {
        autoCloseTime = time;
    }

    public void OpenOrClose()
    {
        // The toggle reads actual activity, as the setter's skip test does.
        openFlag = !(window != null ? window : gameObject).activeSelf;
    }
}
