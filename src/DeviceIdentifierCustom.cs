/*
 * Stores the device's unique identifier in PlayerPrefs on first read and returns the stored value
 * afterwards, so later reads reuse it rather than asking SystemInfo again.
 */
using UnityEngine;

public class DeviceIdentifierCustom : MonoBehaviour {

	private const string AnalyticsDeviceIdentifierSave = "AnalyticsDeviceIdentifierSave";
	private static string AnalyticsDeviceIdentifier
	{
		get { return PlayerPrefs.GetString (AnalyticsDeviceIdentifierSave); }
		set { PlayerPrefs.SetString (AnalyticsDeviceIdentifierSave, value); }
	}
	public static string DeviceIdentifier
	{
		get
		{
			if (string.IsNullOrEmpty(AnalyticsDeviceIdentifier))
			{
				AnalyticsDeviceIdentifier = SystemInfo.deviceUniqueIdentifier;
				// Saved at once, so the stored value persists right away.
				PlayerPrefs.Save ();
				return AnalyticsDeviceIdentifier;
			}
			else
			{
				return AnalyticsDeviceIdentifier;
			}
		}
	}
}
