/*
 * Shows a badge and count for one notice type, with each type's count kept in PlayerPrefs under
 * Key plus the type name. Every instance joins the static _all list. SetNotice writes a count and
 * calls Refresh on each registered instance of that type. Refresh reads the stored count back,
 * restarts or freezes the animator, and recomputes the All type from instances marked _allCount.
 * Destroyed entries are pruned from _all in SetNotice and Register.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Collections.Generic;

/// <summary>UI通知（ボタンやウィンドウに表示する通知）</summary>
public class UINotice : MonoBehaviour
{
	/// <summary>UI通知種別</summary>
	[SerializeField]
	protected UINoticeType _uiNoticeType;

	/// <summary>通知の表示を切り替える。</summary>
	[SerializeField]
	private Image _flag;

	/// <summary>通知の番号を表示する。</summary>
	[SerializeField]
	private Text _count;

	/// <summary>アニメーション。</summary>
	[SerializeField]
	private Animator _animator;

	/// <summary>通知の件数を全体に加算する。</summary>
	[SerializeField]
	bool _allCount;

	/// <summary>ローカルに保存している新着の件数</summary>
	int _countValue;

	/// <summary>ローカルに保存するときのキー。</summary>
	const string Key = "UINotice.NoticeStatus.Key.";

	/// <summary>通知する数。クラス内部でのみ変更する。</summary>
	public int Count
	{
		private set
		{
			_countValue = value;

			if (_flag != null)
			{
				// The flag shows only for positive counts, while the text is updated even at zero.
				_flag.gameObject.SetActive(_countValue > 0);
			}
			if (_count != null)
			{
				_count.text = _countValue.ToString();
			}
		}
		get
		{
			return _countValue;
		}
	}

	/// <summary>全体の通知数</summary>
	public static int CountAll
	{
		get
		{
			int result = 0;
			for (int i = 0, count = _all.Count; i < count; i++)
			{
				if (_all[i] == null) { continue; }
				// Each instance adds its own count, so two flagged instances of one type with a
				// count of 3 add 6.
				if (_all[i].Count > 0 && _all[i]._allCount)
				{
					result += _all[i].Count;
				}
			}
			return result;
		}
	}

	/// <summary>ローカルに保存しているUINoticeType毎の通知状態。</summary>
	public int NoticeStatus
	{
		set
		{
			PlayerPrefs.SetInt(Key + _uiNoticeType.ToString(), value);
		}
		get
		{
			return PlayerPrefs.GetInt(Key + _uiNoticeType.ToString(), 0);
		}
	}

	/// <summary>状態をオンオフで設定する。</summary>
	public static void SetNotice(UINoticeType uiNoticeType, bool status)
	{
		SetNotice(uiNoticeType, status ? 1 : 0);
	}

	/// <summary>1減らす。</summary>
	public static void SetNoticeMinusOne(UINoticeType uiNoticeType)
	{
		// Reads the stored value directly, so 0 becomes -1 and SetNotice clamps it back to 0.
		SetNotice(uiNoticeType, PlayerPrefs.GetInt(Key + uiNoticeType.ToString(), 0) - 1);
	}

	/// <summary>状態を設定する。</summary>
	public static void SetNotice(UINoticeType uiNoticeType, int count = 0)
	{
		if (count < 0) { count = 0; }

		PlayerPrefs.SetInt(Key + uiNoticeType.ToString(), count);

		// Every notice of the type is refreshed. Refresh may itself drop destroyed notices from
		// _all, so the loop runs over a copy.
		var all = _all.ToArray();
		for (int i = all.Length - 1; i >= 0; i--)
		{
			var notice = all[i];
			// Unity's overloaded null check also matches destroyed components, which are removed
			// from the live list here.
			if (notice == null) { _all.Remove(notice); continue; }
			if (notice._uiNoticeType == uiNoticeType)
			{
				notice.Refresh();
			}
		}
	}

	/// <summary>通知する件数情報を取得する。</summary>
	public static int GetNotice(UINoticeType uiNoticeType)
	{
		return PlayerPrefs.GetInt(Key + uiNoticeType.ToString(), 0);
	}

	void Reset()
	{
		if (_flag == null)
		{
			_flag = GetComponent<Image>();
		}
		if (_count == null)
		{
			_count = GetComponentInChildren<Text>();
		}
	}

	void Awake()
	{
		Register();
	}

	/// <summary>全体の一覧に登録する。</summary>
	public void Register()
	{
		for (int i = _all.Count - 1; i >= 0; i--)
		{
			var notice = _all[i];
			if (notice == null) { _all.RemoveAt(i); continue; }
			// Stops at a match, so an instance is never listed twice whether it is called from
			// Awake or from UINoticeSupporter.
			if (notice == this) { return; }
		}
		_all.Add(this);
	}

	void OnEnable()
	{
		Refresh();
	}

	/// <summary>新着マークに必要な処理をすべて行う。</summary>
	public virtual void Refresh()
	{
		// 数を反映させる
		Count = NoticeStatus;

		if (_animator != null)
		{
			var info = _animator.GetCurrentAnimatorStateInfo(0);
			// Restarts the current state from time 0 and, when the count is zero, freezes it on
			// that first frame.
			_animator.Play(info.fullPathHash, 0, 0);
			_animator.speed = (Count > 0) ? 1 : 0;
		}

		if (_uiNoticeType != UINoticeType.All)
		{
			// The guard stops recursion, because SetNotice(All) refreshes only All-type notices,
			// and those skip this step.
			SetNotice(UINoticeType.All, CountAll);
		}
	}

	/// <summary>登録済みの通知。</summary>
	static List<UINotice> _all = new List<UINotice>();
}
