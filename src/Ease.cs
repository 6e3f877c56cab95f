/*
 * Easing curves: each returns the value between start and end at t (0..1). The Back curves
 * overshoot. t may pass 1 a little on the last frame; callers set the end value afterwards.
 */
public static class Ease
{
    const float BackScale = 1.70158f;

    public static float Linear(float start, float end, float t)
    {
        return start + (end - start) * t;
    }

    public static float InQuad(float start, float end, float t)
    {
        return Linear(start, end, t * t);
    }

    public static float OutQuad(float start, float end, float t)
    {
        return Linear(start, end, t * (2f - t));
    }

    public static float InCubic(float start, float end, float t)
    {
        return Linear(start, end, t * t * t);
    }

    public static float OutCubic(float start, float end, float t)
    {
        t -= 1f;
        return Linear(start, end, t * t * t + 1f);
    }

    public static float InOutQuart(float start, float end, float t)
    {
        float u = t - 1f;
        return Linear(start, end, t < 0.5f ? 8f * t * t * t * t : 1f - 8f * u * u * u * u);
    }

    public static float InBack(float start, float end, float t)
    {
        return Linear(start, end, t * t * ((BackScale + 1f) * t - BackScale));
    }

    public static float OutBack(float start, float end, float t)
    {
        t -= 1f;
        return Linear(start, end, t * t * ((BackScale + 1f) * t + BackScale) + 1f);
    }
}
