/*
 * Small helpers used across the game. Some switch a component's GameObject on or off or read its
 * own active flag, one sets an image's alpha, and the rest pick at random from lists and arrays or
 * shuffle them, all drawing from UnityEngine.Random.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Unityのオブジェクトとリストに対する拡張メソッド
/// </summary>
public static class Extensions
{
    public static void Enable(this Component component)
    {
        component.gameObject.SetActive(true);
    }

    public static void Disable(this Component component)
    {
        component.gameObject.SetActive(false);
    }

    public static void SetActive(this Component component, bool value)
    {
        component.gameObject.SetActive(value);
    }

    /// <summary>
    /// オブジェクト自身のアクティブ状態
    /// </summary>
    public static bool IsActiveObject(this Component component)
    {
        // activeSelf is the object's own flag, so this is true even when a parent is inactive.
        return component.gameObject.activeSelf;
    }

    public static void ChangeColor(this Image image, float alpha)
    {
        // Color is a struct, so the copy is changed and then assigned back; only alpha changes.
        var color = image.color;
        color.a = alpha;
        image.color = color;
    }

    public static T GetRandom<T>(this List<T> list)
    {
        // The int overload of Random.Range excludes the maximum, so the index runs from 0 to Count
        // - 1; an empty list has no valid index.
        return list[UnityEngine.Random.Range(0, list.Count)];
    }

    public static T GetRandom<T>(this T[] array)
    {
        return array[UnityEngine.Random.Range(0, array.Length)];
    }

    /// <summary>
    /// 条件に合う要素からランダムに一つ。なければnull
    /// </summary>
    public static T FindRandom<T>(this List<T> list, Predicate<T> match) where T : class
    {
        var found = list.FindAll(match);
        // Checking the count first keeps GetRandom away from an empty list.
        return found.Count == 0 ? null : found.GetRandom();
    }

    /// <summary>
    /// percentの確率で、条件に合う要素からランダムに一つ。それ以外はnull
    /// </summary>
    public static T FindRandom<T>(this List<T> list, Predicate<T> match, int percent) where T : class
    {
        return Util.Rand(percent) ? list.FindRandom(match) : null;
    }

    public static T[] Shuffle<T>(this T[] array)
    {
        var result = (T[])array.Clone();
        for (int i = result.Length - 1; i > 0; i--)
        {
            // Fisher–Yates on a clone: j runs from 0 to i inclusive, and the input array keeps its
            // order.
            var j = UnityEngine.Random.Range(0, i + 1);
            var tmp = result[i];
            result[i] = result[j];
            result[j] = tmp;
        }
        return result;
    }
}
