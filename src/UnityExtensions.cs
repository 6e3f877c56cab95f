/*
 * Extension methods that set or add one part of a transform's local position, scale or rotation,
 * of a RectTransform's anchored position, or of a Graphic's alpha, and keep the other parts.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Every method writes a whole new value back to the property, because localPosition, localScale,
/// localEulerAngles, anchoredPosition and color hand out struct copies; a single component can't be
/// assigned in place, so the parts that stay are read from the current value first.
/// </summary>
public static class UnityExtensions
{
    public static void SetLocalPosition(this Transform transform, Vector3 position)
    {
        transform.localPosition = position;
    }

    // z はそのまま
    public static void SetLocalPosition(this Transform transform, float x, float y)
    {
        transform.localPosition = new Vector3(x, y, transform.localPosition.z);
    }

    public static void SetLocalPosition(this Transform transform, float x, float y, float z)
    {
        transform.localPosition = new Vector3(x, y, z);
    }

    /// <summary>
    /// Keeps y and z as they are: (1, 2, 3) with x = 5 becomes (5, 2, 3).
    /// </summary>
    public static void SetLocalPositionX(this Transform transform, float x)
    {
        Vector3 p = transform.localPosition;
        transform.localPosition = new Vector3(x, p.y, p.z);
    }

    public static void SetLocalPositionY(this Transform transform, float y)
    {
        Vector3 p = transform.localPosition;
        transform.localPosition = new Vector3(p.x, y, p.z);
    }

    public static void AddLocalPosition(this Transform transform, Vector3 position)
    {
        transform.localPosition += position;
    }

    /// <summary>
    /// Adds in the parent's space, not the world's: (1, 2, 3) with x = 5 becomes (6, 2, 3).
    /// </summary>
    public static void AddLocalPositionX(this Transform transform, float x)
    {
        transform.localPosition += new Vector3(x, 0f, 0f);
    }

    public static void AddLocalPositionY(this Transform transform, float y)
    {
        transform.localPosition += new Vector3(0f, y, 0f);
    }

    // 全軸同じ値
    public static void SetLocalScale(this Transform transform, float scale)
    {
        transform.localScale = new Vector3(scale, scale, scale);
    }

    public static void SetLocalScale(this Transform transform, Vector3 scale)
    {
        transform.localScale = scale;
    }

    public static void SetLocalScaleY(this Transform transform, float y)
    {
        Vector3 s = transform.localScale;
        transform.localScale = new Vector3(s.x, y, s.z);
    }

    // 全軸に加算
    public static void AddLocalScale(this Transform transform, float scale)
    {
        transform.localScale += new Vector3(scale, scale, scale);
    }

    public static void SetLocalEulerAnglesZ(this Transform transform, float z)
    {
        // The kept x and y are read back from the stored rotation in Unity's 0 to 360 form, so
        // they may not be the numbers last written, though they give the same rotation; only z is
        // replaced.
        Vector3 e = transform.localEulerAngles;
        transform.localEulerAngles = new Vector3(e.x, e.y, z);
    }

    public static void SetAnchoredPosition(this RectTransform transform, float x, float y)
    {
        transform.anchoredPosition = new Vector2(x, y);
    }

    public static void SetAnchoredPositionY(this RectTransform transform, float y)
    {
        transform.anchoredPosition = new Vector2(transform.anchoredPosition.x, y);
    }

    public static void ChangeAlpha(this Graphic graphic, float alpha)
    {
        // r, g and b are kept, so only the transparency changes; at alpha 0 the graphic is
        // invisible but its component stays enabled.
        Color c = graphic.color;
        graphic.color = new Color(c.r, c.g, c.b, alpha);
    }
}
