/*
 * Relays 2D trigger overlaps to a cat: an instance with a cat set reports each overlapping
 * CollisionCheck that carries furniture. That furniture is added on enter and removed on exit.
 */
using UnityEngine;

public class CollisionCheck : MonoBehaviour {
    [SerializeField]
    CatManager cat;
    [SerializeField]
    FurnitureManager furniture;

    /// <summary>
    /// Colliders without a CollisionCheck, or whose CollisionCheck has no furniture, are ignored.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col) {
        if (cat != null) {
            // 家具との当たり判定を作成した家具のみ該当
            if (col.GetComponent<CollisionCheck>() is var t && t != null) {
                if (t.furniture != null) {
                    cat.AddFurnitureList(t.furniture);
                }
            }
        }
    }
    private void OnTriggerExit2D(Collider2D col) {
        if (cat != null) {
            // 家具との当たり判定を作成した家具のみ該当
            if (col.GetComponent<CollisionCheck>() is var t && t != null) {
                if (t.furniture != null) {
                    cat.RemoveFurnitureList(t.furniture);
                }
            }
        }
    }
}
