// Stand-in for the HSBColor helper (hue, saturation, brightness and alpha in 0..1) with conversion to and
// from UnityEngine.Color; a hue outside 0..1 wraps around.
using UnityEngine;

public struct HSBColor
{
    public float h;
    public float s;
    public float b;
    public float a;

    public HSBColor(float h, float s, float b, float a)
    {
        this.h = h;
        this.s = s;
        this.b = b;
        this.a = a;
    }

    public static HSBColor FromColor(Color color)
    {
        float max = Mathf.Max(color.r, Mathf.Max(color.g, color.b));
        float min = Mathf.Min(color.r, Mathf.Min(color.g, color.b));
        float d = max - min;
        float h = 0f;
        if (d > 0f)
        {
            if (max == color.r)
                h = (color.g - color.b) / d;
            else if (max == color.g)
                h = 2f + (color.b - color.r) / d;
            else
                h = 4f + (color.r - color.g) / d;
            h /= 6f;
            if (h < 0f)
                h += 1f;
        }
        return new HSBColor(h, max > 0f ? d / max : 0f, max, color.a);
    }

    public static Color ToColor(HSBColor hsbColor)
    {
        float h = (hsbColor.h - (float)System.Math.Floor(hsbColor.h)) * 6f;
        float v = hsbColor.b;
        float c = v * hsbColor.s;
        float x = c * (1f - System.Math.Abs(h % 2f - 1f));
        float m = v - c;
        float r = 0f, g = 0f, bl = 0f;
        if (h < 1f) { r = c; g = x; }
        else if (h < 2f) { r = x; g = c; }
        else if (h < 3f) { g = c; bl = x; }
        else if (h < 4f) { g = x; bl = c; }
        else if (h < 5f) { r = x; bl = c; }
        else { r = c; bl = x; }
        return new Color(r + m, g + m, bl + m, hsbColor.a);
    }
}
