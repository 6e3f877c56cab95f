/*
 * Two transition effects implementing ISceneLoadEvent: a fading canvas with a sprite animation and
 * a rotating loading icon, and a curtain image that slides vertically. Each keeps one progress
 * value between 0 and 1. LoadFirst starts it at 1 and LoadStart at 0; LoadEffectIn lowers it and
 * LoadEffectOut raises it by speed on each call, and each returns true once its bound is reached.
 * LoadEffectIdle optionally saves all data, and LoadEnd destroys the object, so each instance
 * serves one transition.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SceneChangeEffect
{
    // フェード効果のシーン効果クラス
    public class FadeInOut : MonoBehaviour, ISceneLoadEvent
    {
        // フェードさせるcanvasのcanvasGroup
        [SerializeField] CanvasGroup canvas;
        // フェードの速度
        [SerializeField] float speed = 0.001f;
        // フェードの透明度
        private float alpha;
        // セーブを行うか
        [System.NonSerialized]
        public bool save;

        // スプライトアニメーション用
        [Header("スプライトアニメーション")]
        [SerializeField] Image image;
        // 表示するスプライト群
        [SerializeField] Sprite[] changeSprites;
        // 次のスプライトに替わるまでの時間
        [SerializeField] float changeSpriteTime = 0.5f;
        // 表示しているスプライトのインデックス
        private int animationIdx;
        // スプライトの変更のインターバル
        private float animationCount;

        // ロード用オブジェクト
        [Header("ローディングエフェクト")]
        [SerializeField] GameObject loadObject;
        // 加算角度
        [SerializeField] float loadAddAngle = 30f;
        // 一回転にかかる時間
        [SerializeField] float loadRotateTime = 0.25f;
        // 回転角度
        private float loadAngle;
        // 回転間隔
        private float loadCount;

        // 初回ロード時
        public void LoadFirst()
        {
            gameObject.SetActive(true);
            // DontDestroyOnLoad keeps the effect alive while the old scene unloads, so it can stay
            // on screen across the switch.
            DontDestroyOnLoad(gameObject);
            // 透明度の初期化
            alpha = 1.0f;
            canvas.alpha = alpha;
            // スプライトの初期化
            image.sprite = changeSprites[animationIdx];
        }

        // ロード開始
        public void LoadStart()
        {
            gameObject.SetActive(true);
            DontDestroyOnLoad(gameObject);
            // 透明度の初期化
            alpha = 0.0f;
            canvas.alpha = alpha;
            // スプライトの初期化
            image.sprite = changeSprites[animationIdx];
        }

        // 現在のシーン終了時の処理
        public bool LoadEffectIn()
        {
            // The step is per call, not per second: with the default speed of 0.001, going from 1
            // to 0 takes about 1000 calls.
            alpha -= speed;

            // 描画幅が0を切ったら終了
            if (alpha <= 0)
            {
                // Clamping means a step that overshoots, e.g. from 0.0005 to -0.0005, still leaves
                // the canvas at exactly 0.
                alpha = 0;
                canvas.alpha = alpha;
                return true;
            }

            canvas.alpha = alpha;
            return false;
        }

        // 次のシーン開始時の処理
        public bool LoadEffectOut()
        {
            alpha += speed;

            // 描画幅が1を超えたら終了
            if (alpha >= 1)
            {
                alpha = 1;
                canvas.alpha = alpha;
                return true;
            }
            canvas.alpha = alpha;
            return false;
        }

        // ロード中処理
        public bool LoadEffectIdle()
        {
            if (save)
            {
                // Returns true straight after the optional save, so the effect never holds the
                // idle phase open.
                SaveData.Instance.SaveAllData();
            }
            return true;
        }

        // 終了時の処理
        public void LoadEnd()
        {
            // ゲームオブジェクトを非表示
            gameObject.SetActive(false);
            // 次に初期化される用に削除
            Destroy(gameObject);
        }

        //====================================================================================================
        // 必要な処理
        //====================================================================================================

        void Update()
        {
            // Unscaled time keeps both animations running even when Time.timeScale is 0.
            float deltaTime = Time.unscaledDeltaTime;
            // スプライトアニメーションの処理
            animationCount += deltaTime;
            if (animationCount >= changeSpriteTime)
            {
                // The counter resets to 0 instead of subtracting, so overshoot is dropped; with
                // 0.5 the sprite changes about every half second and wraps to index 0 after the
                // last one.
                animationCount = 0;
                animationIdx++;
                if (animationIdx >= changeSprites.Length)
                {
                    animationIdx = 0;
                }
                image.sprite = changeSprites[animationIdx];
            }
            // オブジェクト回転の処理
            loadCount += deltaTime;
            if (loadCount >= loadRotateTime)
            {
                loadCount = 0;
                // With the defaults the icon turns 30 degrees every 0.25 s, so a full turn is 12
                // steps or 3 s, and reaching 360 wraps back to 0.
                loadAngle += loadAddAngle;
                if (loadAngle >= 360)
                {
                    loadAngle -= 360;
                }
                loadObject.transform.SetLocalEulerAnglesZ(loadAngle);
            }
        }
    }

    // カーテン効果のシーン効果クラス
    public class SceneChangeEffectCurtain : MonoBehaviour, ISceneLoadEvent
    {
        // カーテンの画像
        [SerializeField] Image image;
        // カーテンの移動距離
        private float move;
        // カーテンの移動速度
        [SerializeField] float speed = 0.001f;
        // セーブを行うか
        public bool save;

        // 初回ロード時
        public void LoadFirst()
        {
            gameObject.SetActive(true);
            DontDestroyOnLoad(gameObject);
            move = 1.0f;
            // move 1 puts the curtain at y = -30, the same end state LoadEffectOut finishes at.
            SetPosition(move);
        }

        // ロード開始
        public void LoadStart()
        {
            gameObject.SetActive(true);
            DontDestroyOnLoad(gameObject);
            move = 0.0f;
            SetPosition(move);
        }

        // 現在のシーン終了時の処理
        public bool LoadEffectIn()
        {
            move -= speed;

            // 移動距離が0を切ったら終了
            if (move <= 0)
            {
                move = 0;
                SetPosition(0);
                return true;
            }

            // In-between positions use the eased value, while the end positions at 0 and 1 are set
            // directly.
            SetPosition(Ease.InOutQuart(0, 1, move));
            return false;
        }

        // 次のシーン開始時の処理
        public bool LoadEffectOut()
        {
            move += speed;

            // 距離が1を超えたら終了
            if (move >= 1)
            {
                move = 1;
                SetPosition(move);
                return true;
            }

            SetPosition(Ease.InOutQuart(0, 1, move));
            return false;
        }

        /// <summary>
        /// カーテンの表示位置を決める
        /// </summary>
        /// <param name="move">移動量</param>
        private void SetPosition(float move)
        {
            // move 1 gives Lerp(-30, 800, 0) = -30, move 0 gives 800, and move 0.5 gives 385.
            image.rectTransform.anchoredPosition = new Vector2(0.0f, Mathf.Lerp(-30.0f, 800.0f, 1.0f - move));
        }

        // ロード中処理
        public bool LoadEffectIdle()
        {
            if (save)
            {
                // Saves all data only when requested, then ends the idle phase immediately, as the
                // fade effect does.
                SaveData.Instance.SaveAllData();
            }
            return true;
        }

        // 終了時の処理
        public void LoadEnd()
        {
            // ゲームオブジェクトを非表示
            gameObject.SetActive(false);
            // 次に初期化される用に削除
            Destroy(gameObject);
        }
    }
}
