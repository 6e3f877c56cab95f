// Stand-in for iTween: tweens a position or rotation over frames with the named easing, then calls "oncomplete" by name.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { easeOutBack, easeOutBounce }

    private Hashtable _args;
    private bool _rotate;
    private bool _running;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable hash = new Hashtable();
        // An odd trailing argument is dropped without notice here; iTween.Hash logs an error for
        // an odd argument count and returns null.
        for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, false); }

    public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, true); }

    private static void Launch(GameObject target, Hashtable args, bool rotate)
    {
        iTween tween = target.AddComponent<iTween>();
        tween._args = new Hashtable(args, StringComparer.OrdinalIgnoreCase);
        tween._rotate = rotate;
    }

    private IEnumerator Start()
    {
        float delay = Number("delay", 0f), time = Number("time", 1f);
        if (delay > 0f) yield return new WaitForSeconds(delay);
        // A newer tween of the same kind on this object takes over from a running one.
        foreach (iTween other in GetComponents<iTween>())
        {
            if (other != this && other._running && other._rotate == _rotate) Destroy(other);
        }
        _running = true;
        bool local = _args["islocal"] is bool b && b;
        Vector3 from = _rotate ? (local ? transform.localEulerAngles : transform.eulerAngles) : (local ? transform.localPosition : transform.position);
        Vector3 to = new Vector3(Number("x", from.x), Number("y", from.y), Number("z", from.z));
        float elapsed = 0f;
        do
        {
            yield return null;
            elapsed += Time.deltaTime;
            // With no easetype, or with one given as a string, the tween is linear here; iTween
            // itself parses string names and defaults to easeOutExpo.
            float k = Ease(_args["easetype"] as EaseType?, Mathf.Clamp01(time > 0f ? elapsed / time : 1f));
            Vector3 value = _rotate ? new Vector3(Angle(from.x, to.x, k), Angle(from.y, to.y, k), Angle(from.z, to.z, k)) : from + (to - from) * k;
            if (_rotate && local) transform.localEulerAngles = value;
            else if (_rotate) transform.eulerAngles = value;
            else if (local) transform.localPosition = value;
            else transform.position = value;
        }
        while (elapsed < time);
        GameObject target = _args["oncompletetarget"] as GameObject ?? gameObject;
        if (_args["oncomplete"] is string method) target.SendMessage(method, SendMessageOptions.DontRequireReceiver);
        Destroy(this);
    }

    private float Number(string key, float fallback)
    {
        return _args.ContainsKey(key) ? Convert.ToSingle(_args[key]) : fallback;
    }

    private static float Angle(float from, float to, float k)
    {
        return from + (((to - from) % 360f + 540f) % 360f - 180f) * k;
    }

    private static float Ease(EaseType? type, float t)
    {
        switch (type)
        {
            case EaseType.easeOutBack:
                t -= 1f;
                return t * t * (2.70158f * t + 1.70158f) + 1f;
            case EaseType.easeOutBounce:
                if (t < 1f / 2.75f) return 7.5625f * t * t;
                if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                t -= 2.625f / 2.75f;
                return 7.5625f * t * t + 0.984375f;
        }
        return t;
    }
}
