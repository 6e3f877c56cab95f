/*
 * Plays open and close animations for a dialog with child objects named "Frame" and "Back Filter".
 * Activating the object runs OnEnable, which finds both children, adds Animators where they are
 * missing and gives them the open controllers loaded from Resources. Close or Tap swaps in the
 * close controllers and starts a countdown. Update then deactivates the object when the countdown
 * ends, so the next Open runs OnEnable again and replays the open animation.
 */
using UnityEngine;

public class DialogOpenClose : MonoBehaviour {

    private GameObject frame;
    private GameObject backFilter;

    private Animator frameAnim;
    private Animator backFilterAnim;

    private Animator dialogFrameOpenAnim;
    private Animator dialogFrameCloseAnim;
    private Animator dialogFilterOpenAnim;
    private Animator dialogFilterCloseAnim;

	/// <summary>
	/// closeFlg makes Update run the countdown; tapedFlg blocks a second End until OnEnable resets
	/// both.
	/// </summary>
	private bool closeFlg = false;
	private bool tapedFlg = false;

	[SerializeField]
	bool fast = false;

    private float closeTimer = 1.0f;

	void OnEnable()
    {
        tapedFlg = false;
        closeFlg = false;

        frame = transform.Find("Frame").gameObject;
        frameAnim = frame.GetComponent<Animator>();
        if (frameAnim == null) {
            frameAnim = frame.AddComponent<Animator>();
        }

        backFilter = transform.Find("Back Filter").gameObject;
        backFilterAnim = backFilter.GetComponent<Animator>();
        if (backFilterAnim == null) {
            backFilterAnim = backFilter.AddComponent<Animator>();
        }

        var frameOpenPath = "Animation/DialogFrameOpenAnimation";
        dialogFrameOpenAnim = Resources.Load<Animator>(frameOpenPath);

        var filterOpenPath = "Animation/DialogFilterOpenAnimation";
        dialogFilterOpenAnim = Resources.Load<Animator>(filterOpenPath);

        var frameClosePath = "Animation/DialogFrameCloseAnimation";
        dialogFrameCloseAnim = Resources.Load<Animator>(frameClosePath);

        var filterClosePath = "Animation/DialogFilterCloseAnimation";
        dialogFilterCloseAnim = Resources.Load<Animator>(filterClosePath);

        frameAnim.runtimeAnimatorController = dialogFrameOpenAnim.runtimeAnimatorController;
        backFilterAnim.runtimeAnimatorController = dialogFilterOpenAnim.runtimeAnimatorController;

        if (fast) {
            frameAnim.speed = 1.5f;
            backFilterAnim.speed = 1.5f;
        }
	}

    public void Open()
    {
        gameObject.SetActive(true);
    }

    public void Close()
    {
        End();
    }

    public void Tap()
    {
        End();
    }

    /// <summary>
    /// Close and Tap both end here, and the first call wins: for example, a tap during closing does
    /// not restart the 0.5 second timer.
    /// </summary>
    void End(){
        if (tapedFlg) return;

        frameAnim.runtimeAnimatorController = null;
        frameAnim.runtimeAnimatorController = dialogFrameCloseAnim.runtimeAnimatorController;
        frameAnim.gameObject.SetActive(true);

        backFilterAnim.runtimeAnimatorController = null;
        backFilterAnim.runtimeAnimatorController = dialogFilterCloseAnim.runtimeAnimatorController;
        backFilterAnim.gameObject.SetActive(true);

        closeFlg = true;
        // With fast on, the animators run at 1.5x, so the wait becomes 0.5 / 1.5, about 0.33
        // seconds.
        closeTimer = 0.5F;
        if (fast) {
            closeTimer = closeTimer / 1.5f;
        }

        tapedFlg = true;
    }

    private void Update()
    {
        if (closeFlg) {
            // When deltaTime is 0, as under a time scale of 0, a fixed 0.015 is used per frame
            // instead, so 0.5 seconds takes 34 frames.
            if (Time.deltaTime == 0) {
                closeTimer -= 0.015f;
            }
            else {
                closeTimer -= Time.deltaTime;
            }

            if (closeTimer < 0) {
                gameObject.SetActive(false);
                closeFlg = false;
            }
        }
    }
}
