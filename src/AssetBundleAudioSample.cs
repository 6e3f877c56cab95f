/*
 * Gives the audio sample base one load parameter: the sound bundle at a fixed Android server path,
 * with the number 1 and an empty string array.
 */
using UnityEngine;

public class AssetBundleAudioSample : AssetBundleAudioSampleBase {
    override protected JALNEDOR.AssetBundle.AssetBundleLoadParameter[] GetAssetBundleLoadParameter()
    {
        return new JALNEDOR.AssetBundle.AssetBundleLoadParameter[]
        {
            new JALNEDOR.AssetBundle.AssetBundleLoadParameter("http://203.0.113.10/Test/Android/sound", 1, new string[0]),
        };
    }
}
