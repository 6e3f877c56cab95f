/*
 * The steps of a scene change effect, called by SceneLoaderThread. A bool step is called once per
 * frame until it returns true.
 */
public interface ISceneLoadEvent
{
    // 初回ロード時(画面は覆われた状態から)
    void LoadFirst();
    // ロード開始(画面は見えている状態から)
    void LoadStart();
    // 画面を見せる
    bool LoadEffectIn();
    // 画面を覆う
    bool LoadEffectOut();
    // 覆っている間の処理
    bool LoadEffectIdle();
    // 終了時
    void LoadEnd();
}
