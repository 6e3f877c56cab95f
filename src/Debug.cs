/*
 * Replaces UnityEngine.Debug for scripts in the global namespace. Every method forwards to the
 * matching UnityEngine call only in a development build and does nothing in other builds. Because
 * this class sits in the global namespace, an unqualified Debug binds here before a using
 * UnityEngine directive is consulted, which is why the calls inside name UnityEngine.Debug in
 * full.
 */
using System;
using UnityEngine;

/// <summary>
/// Debug.logを外すクラス
/// すべてdebugビルドにしてからしか判定しなく変更。
/// </summary>
public static class Debug
{
    /// <summary>
    /// Runs once, before the class is first used, so isDebugBuild stays fixed for the rest of the
    /// session.
    /// </summary>
    static Debug()
    {
        // デバッグビルド判定（Used to identify a development build.）
        isDebugBuild = UnityEngine.Debug.isDebugBuild;
    }

    /// <summary>
    /// The private setter keeps the value that the static constructor read.
    /// </summary>
    public static bool isDebugBuild { get; private set; }

    public static void Log(object message)
    {
        if (isDebugBuild)
            UnityEngine.Debug.Log(message);
    }

    public static void Log(object message, UnityEngine.Object context)
    {
        if (isDebugBuild)
            UnityEngine.Debug.Log(message,context);
    }

    public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest)
    {
        if (isDebugBuild)
            UnityEngine.Debug.DrawLine(start, end, color, duration,depthTest);
    }

    public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
    {
        if (isDebugBuild)
            UnityEngine.Debug.DrawLine(start, end, color, duration);
    }

    public static void DrawLine(Vector3 start, Vector3 end, Color color)
    {
        if (isDebugBuild)
            UnityEngine.Debug.DrawLine(start, end, color);
    }

    public static void DrawLine(Vector3 start, Vector3 end)
    {
        if (isDebugBuild)
            UnityEngine.Debug.DrawLine(start, end);
    }

    public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest)
    {
        if (isDebugBuild)
            UnityEngine.Debug.DrawRay(start, dir, color, duration, depthTest);
    }

    public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration)
    {
        if (isDebugBuild)
            UnityEngine.Debug.DrawRay(start, dir, color, duration);
    }

    public static void DrawRay(Vector3 start, Vector3 dir, Color color)
    {
        if (isDebugBuild)
            UnityEngine.Debug.DrawRay(start, dir, color);
    }

    public static void DrawRay(Vector3 start, Vector3 dir)
    {
        if (isDebugBuild)
            UnityEngine.Debug.DrawRay(start, dir);
    }

    /// <summary>
    /// Errors are dropped outside development builds too, not only plain logs.
    /// </summary>
    public static void LogError(object message)
    {
        if (isDebugBuild)
            UnityEngine.Debug.LogError(message);
    }

    public static void LogError(object message, UnityEngine.Object context)
    {
        if (isDebugBuild)
            UnityEngine.Debug.LogError(message, context);
    }

    public static void LogException(Exception exception)
    {
    }

    public static void LogWarning(object message)
    {
        if (isDebugBuild)
            UnityEngine.Debug.LogWarning(message);
    }

    public static void LogWarning(object message, UnityEngine.Object context)
    {
        if (isDebugBuild)
            UnityEngine.Debug.LogWarning(message, context);
    }

    public static void Break()
    {
        if (isDebugBuild)
            UnityEngine.Debug.Break();
    }

    /// <summary>
    /// Outside development builds the condition is ignored, but the caller still evaluates the
    /// argument expression.
    /// </summary>
    public static void Assert(bool condition)
    {
        if (isDebugBuild)
            UnityEngine.Debug.Assert(condition);
    }
}
