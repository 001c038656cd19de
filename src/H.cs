/*
 * Each method is independent and keeps no state; the Color ones return modified copies, since
 * Color is a struct.
 */
using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Small helpers for colours, numbers and strings, usable as extension methods.
/// </summary>
public static class H
{
    public static Color DarkenOrLightenColor(this Color color, float factor)
    {
        // Scales only the colour channels and leaves alpha; a factor below 1 darkens and above 1
        // lightens.
        return new Color(color.r * factor, color.g * factor, color.b * factor, color.a);
    }

    public static Color ColorWAlpha(this Color color, float alpha)
    {
        color.a = alpha;
        return color;
    }

    public static double DoubleClamp01(this double value)
    {
        return Math.Clamp(value, 0, 1);
    }

    public static bool FloatsEqual(this float a, float b)
    {
        return Mathf.Approximately(a, b);
    }

    public static string UppercaseFirst(string s)
    {
        return char.ToUpper(s[0]) + s.Substring(1);
    }

    public static string NumCaesar(string digits, int shift)
    {
        char[] chars = digits.ToCharArray();
        for (int i = 0; i < chars.Length; i++)
        {
            if (chars[i] >= '0' && chars[i] <= '9')
            {
                // The second modulo keeps negative shifts in 0 to 9: '3' shifted by -5 gives -2,
                // then 8. Other characters pass through.
                chars[i] = (char)('0' + ((chars[i] - '0' + shift) % 10 + 10) % 10);
            }
        }
        return new string(chars);
    }

    public static Vector2 Vector2FromString(string s)
    {
        // Expects the "(x, y)" form with invariant decimals: "(1.5, 2)" splits into "1.5" and "
        // 2".
        string[] parts = s.Trim('(', ')').Split(',');
        return new Vector2(float.Parse(parts[0], CultureInfo.InvariantCulture), float.Parse(parts[1], CultureInfo.InvariantCulture));
    }

    public static void L(params object[] values)
    {
        Debug.Log(string.Join(" ", values));
    }
}
