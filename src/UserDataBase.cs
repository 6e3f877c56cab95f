/*
 * Gives save records a shared string format. A derived class joins its fields with Separator in
 * ConvertToString and reads them back through SetValue, which Restore calls once per piece with
 * that piece's position.
 */
using System;

/// <summary>
/// 汎用ユーザーデータ管理クラス
/// </summary>
[System.Serializable]
public abstract class UserDataBase
{
    public const string Separator = "_";

    public UserDataBase() { }

    public abstract string ConvertToString();
    /// <summary>
    /// Restore runs before the derived constructor body, so a derived string constructor must not
    /// reassign fields afterwards.
    /// </summary>
    public UserDataBase(string data)
    {
        // ユーザーデータを文字列から復元する
        this.Restore(data);

    }

    public void Restore(string data)
    {
        if (string.IsNullOrEmpty(data)) return;

        // Splits on every separator. An empty piece still takes a position, so later fields keep
        // their indexes.
        string[] split = data.Split(Separator.ToCharArray());
        for (int i = 0, iMax = split.Length; i < iMax; i++)
        {
            // An empty piece is skipped rather than parsed, so that field keeps its current value.
            if (string.IsNullOrEmpty(split[i])) continue;

            this.SetValue(split[i], i);
        }
    }

    protected abstract void SetValue(string value, int index);
}
