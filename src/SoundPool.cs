/*
 * Asset holding the music and effect clips that SoundManager looks up by name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SoundPool : ScriptableObject {

    [SerializeField] private AudioClip[] _bgm;
    [SerializeField] private AudioClip[] _se;

    public AudioClip[] Bgm {
        get {
            return _bgm;
        }
    }

    public AudioClip[] Se {
        get {
            return _se;
        }
    }
}
