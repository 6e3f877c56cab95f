/*
 * Logs the configured screen title through GoogleAnalytics.LogScreen each time the object is
 * enabled, unless onEnable is cleared.
 */
using UnityEngine;

namespace JALNEDOR
{
	public class GoogleAnalyticsScreen : MonoBehaviour
	{	
		[SerializeField] protected string	title	= "Title";
		[SerializeField] protected bool 	onEnable= true;
		
		//######################################################################
		//	Unityメッセージ
		//######################################################################
		void OnEnable()
		{
			if( onEnable )
			{
				GoogleAnalytics.LogScreen( title );
			}
		}
	}
}
