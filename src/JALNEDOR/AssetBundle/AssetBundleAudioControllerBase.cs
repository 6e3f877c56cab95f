/*
 * Swaps the clip of this object's AudioSource for the clip of the same name from its bundle.
 */
using UnityEngine;

namespace JALNEDOR.AssetBundle
{
    public abstract class AssetBundleAudioControllerBase : AssetBundleControllerBase<AudioSource, AudioClip>
    {
        /// <summary>
        /// Returns the AudioSource of this object, adding one if there is none, and caches it in
        /// _target for SetAsset.
        /// </summary>
        public virtual AudioSource Target
        {
            get
            {
                if (_target == null)
                {
                    _target = gameObject.GetComponent<AudioSource>();
                    if (_target == null)
                    {
                        _target = gameObject.AddComponent<AudioSource>();
                    }
                }
                return _target;
            }
        }

        protected override void SetAsset(AudioSource target, AudioClip asset)
        {
            target.clip = asset;
        }

        protected override string ResetFileName()
        {
            // The clip's name becomes the bundle and asset name. The base Start skips loading when
            // ResetAsset finds no clip, so this call never sees a null clip.
            return Target.clip.name;
        }

        protected override UnityEngine.Object ResetAsset()
        {
            return Target.clip;
        }
    }
}
