/*
 * Bulk setters that assign one sprite, text or active state to every element of an array. Each
 * returns on a null array and skips null elements.
 */
using UnityEngine;
using UnityEngine.UI;

public static class Utility
{
    /// <summary>
    /// params lets callers list renderers directly; the two SetSprite overloads differ only in
    /// targeting SpriteRenderer or Image.
    /// </summary>
    public static void SetSprite(Sprite sp, params SpriteRenderer[] array)
    {
        if (array == null) return;
        for (int i = 0, max = array.Length; i < max; i++)
        {
            if (array[i] == null) continue;
            array[i].sprite = sp;
        }
    }

    public static void SetSprite(Sprite sp, params Image[] array)
    {
        if (array == null) return;
        for (int i = 0, max = array.Length; i < max; i++)
        {
            if (array[i] == null) continue;
            array[i].sprite = sp;
        }
    }

    /// <summary>
    /// This is an extension method, so it is called as labels.SetText(value).
    /// </summary>
    public static void SetText(this Text[] array,string text)
    {
        if (array == null) return;
        for (int i = 0, max = array.Length; i < max; i++)
        {
            if (array[i] == null) continue;
            array[i].text = text;
        }
    }

    public static void SetActive(this GameObject[] objects, bool active)
    {
        if (objects == null) return;
        for(int i = 0,max = objects.Length; i < max; i++)
        {
            if (objects[i] == null) continue;
            objects[i].SetActive(active);
        }
    }
}
