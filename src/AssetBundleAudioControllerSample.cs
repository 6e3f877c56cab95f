/*
 * Supplies the audio controller base with a fixed server address for Android asset bundles.
 */
using UnityEngine;

public class AssetBundleAudioControllerSample : JALNEDOR.AssetBundle.AssetBundleAudioControllerBase
{
    public override string Url
    {
        get
        {
            return "http://203.0.113.10/Test/Android";
        }
    }
}
