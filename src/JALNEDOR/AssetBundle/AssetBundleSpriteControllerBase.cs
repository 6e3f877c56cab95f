/*
 * Shows loaded sprites through a SpriteRenderer on the same object. SetAsset assigns each sprite
 * to the renderer, and the reset methods read back the sprite the renderer currently shows, along
 * with its name.
 */
using System;
using UnityEngine;

namespace JALNEDOR.AssetBundle
{
    public abstract class AssetBundleSpriteControllerBase : AssetBundleControllerBase<SpriteRenderer, Sprite>
    {
        public virtual SpriteRenderer Target
        {
            get
            {
                // Finds the renderer on first use, or adds one if the object has none, then caches
                // it so later reads skip the lookup.
                if (_target == null)
                {
                    _target = gameObject.GetComponent<SpriteRenderer>();
                    if (_target == null)
                    {
                        _target = gameObject.AddComponent<SpriteRenderer>();
                    }
                }
                return _target;
            }
        }

        protected override void SetAsset(SpriteRenderer target, Sprite asset)
        {
            target.sprite = asset;
        }

        protected override string ResetFileName()
        {
            return Target.sprite.name;
        }

        protected override UnityEngine.Object ResetAsset()
        {
            return Target.sprite;
        }
    }
}
