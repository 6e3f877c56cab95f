/*
 * Sends a named analytics event with its description to GoogleAnalytics.LogEvent, either when the
 * object is enabled with _onEnable set or whenever OnClick is called.
 */
using UnityEngine;

namespace JALNEDOR
{
	public class GoogleAnalyticsEvent : MonoBehaviour
	{
		[SerializeField]	private bool	_onEnable		= false;
		[SerializeField]	private string	_eventName		= "Click";
		[SerializeField]	private string	_description	= string.Empty;

		//######################################################################
		//	Unityメッセージ
		//######################################################################
		private void OnEnable()
		{
			// Off by default, so enabling the object logs nothing unless the flag is set in the
			// inspector.
			if( _onEnable )
			{
				GoogleAnalytics.LogEvent( _eventName, _description );
			}
		}

		//######################################################################
		//	メソッド
		//######################################################################
		public void	OnClick()
		{
			GoogleAnalytics.LogEvent( _eventName, _description );
		}
	}
}
