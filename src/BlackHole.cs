/*
 * Unity component holding only public data fields, with no behavior of its own.
 */
using UnityEngine;

public class BlackHole : MonoBehaviour
{

    public SpriteRenderer sprite;
    public Vector3 move;
    public float timerX;
    public float timerY;
    public BlockManager.Type changeType;
}
