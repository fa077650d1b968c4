/*
 * Represents a colour as hue, saturation, value and alpha, and converts it to and from Unity's RGB
 * Color. FromRgbColor and ToRgbColor hold the two conversions. The Color constructor and ToColor
 * route through them. Lerp blends two HSV colours and avoids hue jumps at black or grey endpoints.
 * Hue is kept as a fraction of a full turn, so each conversion scales it by 360.
 */
using System;
using UnityEngine;
using VRC;
using VRC.SDKBase;
using VRCSDK2;

namespace App.Core
{
    [Serializable]
    public struct HsvaColor
    {
        /// <summary>
        /// Fraction of a turn in 0..1. With nonzero saturation, ToRgbColor turns a hue above 1 into
        /// black.
        /// </summary>
        public float Hue;

        public float Saturation;

        public float Value;

        public float Alpha;

        public HsvaColor(float h, float s, float v, float a)
        {
            Hue = h;
            Saturation = s;
            Value = v;
            Alpha = a;
        }
        
        /// <summary>
        /// The three-argument form always makes the colour fully opaque.
        /// </summary>
        public HsvaColor(float h, float s, float v)
        {
            Hue = h;
            Saturation = s;
            Value = v;
            Alpha = 1f;
        }

        
        public HsvaColor(Color c)
        {
            var hsv = FromRgbColor(c);
            Hue = hsv.Hue;
            Saturation = hsv.Saturation;
            Value = hsv.Value;
            Alpha = hsv.Alpha;
        }
        
        public static HsvaColor FromRgbColor(Color a)
        {
            HsvaColor result = new HsvaColor(0f, 0f, 0f, a.a);
            float r = a.r;
            float g = a.g;
            float b = a.b;
            float max = Mathf.Max(r, Mathf.Max(g, b));
            // Black returns early with hue and saturation at 0, so the division by the maximum
            // below is never zero.
            if (max <= 0f)
            {
                return result;
            }
            float min = Mathf.Min(r, Mathf.Min(g, b));
            float delta = max - min;
            // Equal maximum and minimum means a grey, whose hue is fixed at 0.
            if (max > min)
            {
                // The channel holding the maximum picks the 60-degree sector. Green wins a tie
                // with red, and blue wins a tie with red. For example (1,1,0) takes this branch:
                // (0-1)/1*60+120 = 60.
                if (g == max)
                {
                    result.Hue = (b - r) / delta * 60f + 120f;
                }
                else if (b == max)
                {
                    result.Hue = (r - g) / delta * 60f + 240f;
                }
                else if (b > g)
                {
                    result.Hue = (g - b) / delta * 60f + 360f;
                }
                else
                {
                    result.Hue = (g - b) / delta * 60f;
                }
                if (result.Hue < 0f)
                {
                    result.Hue = result.Hue + 360f;
                }
            }
            else
            {
                result.Hue = 0f;
            }
            // Converts degrees to a fraction of a turn by multiplying by 1/360.
            result.Hue *= 0.0027777778f;
            result.Saturation = delta / max * 1f;
            result.Value = max;
            return result;
        }

        public static Color ToRgbColor(HsvaColor a)
        {
            float red = a.Value;
            float green = a.Value;
            float blue = a.Value;
            // Zero saturation leaves all three channels at Value, which is a grey.
            if (a.Saturation != 0f)
            {
                float value = a.Value;
                // minimum is the smallest channel. Each branch sets one channel to Value and one
                // to minimum, and ramps the third linearly across its sector. For example hue 0.5
                // is 180 degrees, which the <240 branch turns into (minimum, Value, Value), a
                // cyan.
                float chroma = a.Value * a.Saturation;
                float minimum = a.Value - chroma;
                float degrees = a.Hue * 360f;
                if (degrees < 60f)
                {
                    red = value;
                    green = degrees * chroma / 60f + minimum;
                    blue = minimum;
                }
                else if (degrees < 120f)
                {
                    red = -(degrees - 120f) * chroma / 60f + minimum;
                    green = value;
                    blue = minimum;
                }
                else if (degrees < 180f)
                {
                    red = minimum;
                    green = value;
                    blue = (degrees - 120f) * chroma / 60f + minimum;
                }
                else if (degrees < 240f)
                {
                    red = minimum;
                    green = -(degrees - 240f) * chroma / 60f + minimum;
                    blue = value;
                }
                else if (degrees < 300f)
                {
                    red = (degrees - 240f) * chroma / 60f + minimum;
                    green = minimum;
                    blue = value;
                }
                else if (degrees <= 360f)
                {
                    red = value;
                    green = minimum;
                    blue = -(degrees - 360f) * chroma / 60f + minimum;
                }
                else
                {
                    red = 0f;
                    green = 0f;
                    blue = 0f;
                }
            }
            // Clamping keeps out-of-range results, such as those from a negative hue or a Value
            // above 1, inside 0..1.
            return new Color(Mathf.Clamp01(red), Mathf.Clamp01(green), Mathf.Clamp01(blue), a.Alpha);
        }

        public Color ToColor()
        {
            return ToRgbColor(this);
        }

        /// <summary>
        /// Alpha is not included in the text.
        /// </summary>
        public override string ToString()
        {
            return "H:" + Hue.ToString() + " S:" + Saturation.ToString() + " V:" + Value.ToString();
        }

        /// <summary>
        /// Value and alpha always interpolate linearly. When one endpoint is black, hue and
        /// saturation come from the other endpoint. When one is grey, only the hue does, because
        /// such endpoints carry no meaningful hue. If both are black, b's hue and saturation are
        /// used.
        /// </summary>
        public static HsvaColor Lerp(HsvaColor a, HsvaColor b, float t)
        {
            float hue;
            float saturation;
            if (a.Value == 0f)
            {
                hue = b.Hue;
                saturation = b.Saturation;
            }
            else if (b.Value == 0f)
            {
                hue = a.Hue;
                saturation = a.Saturation;
            }
            else
            {
                if (a.Saturation == 0f)
                {
                    hue = b.Hue;
                }
                else if (b.Saturation == 0f)
                {
                    hue = a.Hue;
                }
                else
                {
                    // LerpAngle goes the shorter way round the circle, and the loops fold the
                    // result into 0..360. Example: hues 0.9 and 0.1 at t = 0.5 give 324 + 36 =
                    // 360. That value is kept as 360 and stored as 1.0, which ToRgbColor renders
                    // as red.
                    float degrees = Mathf.LerpAngle(a.Hue * 360f, b.Hue * 360f, t);
                    while (degrees < 0f)
                    {
                        degrees += 360f;
                    }
                    while (degrees > 360f)
                    {
                        degrees -= 360f;
                    }
                    hue = degrees / 360f;
                }
                saturation = Mathf.Lerp(a.Saturation, b.Saturation, t);
            }
            return new HsvaColor(hue, saturation, Mathf.Lerp(a.Value, b.Value, t), Mathf.Lerp(a.Alpha, b.Alpha, t));
        }
    }
}
