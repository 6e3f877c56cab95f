/*
 * Shows share progress and result as two windows behind static calls that do nothing until Start
 * has registered an instance. A success or failure call closes the progress window, opens the
 * result window and stores an optional action, which runs once after the result window finishes
 * closing.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShareResultWindow : MonoBehaviour
{
	[SerializeField] Window sharingWindow;
	[SerializeField] Window resultWindow;
	[SerializeField] Text text;

	private System.Action closeAction;

	static ShareResultWindow instance = null;

	void Start()
	{
		instance = this;
		// The stored action runs from the result window's close event, so it fires only after the
		// player dismisses the result.
		resultWindow.closeCompleteEvent.AddListener(() => {
			CloseComplete();
		});
	}

	public static void StartShare()
	{
		if(instance != null)
		{
			instance._StartShare();
		}
	}

	void _StartShare()
	{
		sharingWindow.openFlag = true;
	}

	public static void Success(System.Action closeAction = null)
	{
		if (instance != null)
		{
			instance._Success(closeAction);
		}
	}

	void _Success(System.Action closeAction = null)
	{
		// Any action still waiting is replaced, and the last caller's action wins.
		this.closeAction = closeAction;

		text.text = Localization.GetText("t355");
		resultWindow.openFlag = true;
		sharingWindow.openFlag = false;
	}

	public static void Failed(System.Action closeAction = null)
	{
		if (instance != null)
		{
			instance._Failed(closeAction);
		}
	}

	void _Failed(System.Action closeAction = null)
	{
		this.closeAction = closeAction;

		text.text = Localization.GetText("t356");
		resultWindow.openFlag = true;
		sharingWindow.openFlag = false;
	}

	void CloseComplete()
	{
		if(closeAction != null)
		{
			// The action is cleared before it runs, so a later close does not run it again, and an
			// action that it stores itself is kept for the next close.
			System.Action action = closeAction;
			closeAction = null;
			action();
		}
	}
}
