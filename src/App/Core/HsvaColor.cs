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
            float num = Mathf.Max(r, Mathf.Max(g, b));
            // Black returns early with hue and saturation at 0, so the division by the maximum
            // below is never zero.
            if (num <= 0f)
            {
                return result;
            }
            float num2 = Mathf.Min(r, Mathf.Min(g, b));
            float num3 = num - num2;
            // Equal maximum and minimum means a grey, whose hue is fixed at 0.
            if (num > num2)
            {
                // The channel holding the maximum picks the 60-degree sector. Green wins a tie
                // with red, and blue wins a tie with red. For example (1,1,0) takes this branch:
                // (0-1)/1*60+120 = 60.
                if (g == num)
                {
                    result.Hue = (b - r) / num3 * 60f + 120f;
                }
                else if (b == num)
                {
                    result.Hue = (r - g) / num3 * 60f + 240f;
                }
                else if (b > g)
                {
                    result.Hue = (g - b) / num3 * 60f + 360f;
                }
                else
                {
                    result.Hue = (g - b) / num3 * 60f;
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
            result.Saturation = num3 / num * 1f;
            result.Value = num;
            return result;
        }

        public static Color ToRgbColor(HsvaColor a)
        {
            float num = a.Value;
            float num2 = a.Value;
            float num3 = a.Value;
            // Zero saturation leaves all three channels at Value, which is a grey.
            if (a.Saturation != 0f)
            {
                float num4 = a.Value;
                // num5 is the chroma and num6 the smallest channel. Each branch sets one channel
                // to Value and one to num6, and ramps the third linearly across its sector. For
                // example hue 0.5 is 180 degrees, which the <240 branch turns into (num6, Value,
                // Value), a cyan.
                float num5 = a.Value * a.Saturation;
                float num6 = a.Value - num5;
                float num7 = a.Hue * 360f;
                if (num7 < 60f)
                {
                    num = num4;
                    num2 = num7 * num5 / 60f + num6;
                    num3 = num6;
                }
                else if (num7 < 120f)
                {
                    num = -(num7 - 120f) * num5 / 60f + num6;
                    num2 = num4;
                    num3 = num6;
                }
                else if (num7 < 180f)
                {
                    num = num6;
                    num2 = num4;
                    num3 = (num7 - 120f) * num5 / 60f + num6;
                }
                else if (num7 < 240f)
                {
                    num = num6;
                    num2 = -(num7 - 240f) * num5 / 60f + num6;
                    num3 = num4;
                }
                else if (num7 < 300f)
                {
                    num = (num7 - 240f) * num5 / 60f + num6;
                    num2 = num6;
                    num3 = num4;
                }
                else if (num7 <= 360f)
                {
                    num = num4;
                    num2 = num6;
                    num3 = -(num7 - 360f) * num5 / 60f + num6;
                }
                else
                {
                    num = 0f;
                    num2 = 0f;
                    num3 = 0f;
                }
            }
            // Clamping keeps out-of-range results, such as those from a negative hue or a Value
            // above 1, inside 0..1.
            return new Color(Mathf.Clamp01(num), Mathf.Clamp01(num2), Mathf.Clamp01(num3), a.Alpha);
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
            float item;
            float item2;
            if (a.Value == 0f)
            {
                item = b.Hue;
                item2 = b.Saturation;
            }
            else if (b.Value == 0f)
            {
                item = a.Hue;
                item2 = a.Saturation;
            }
            else
            {
                if (a.Saturation == 0f)
                {
                    item = b.Hue;
                }
                else if (b.Saturation == 0f)
                {
                    item = a.Hue;
                }
                else
                {
                    // LerpAngle goes the shorter way round the circle, and the loops fold the
                    // result into 0..360. Example: hues 0.9 and 0.1 at t = 0.5 give 324 + 36 =
                    // 360. That value is kept as 360 and stored as 1.0, which ToRgbColor renders
                    // as red.
                    float num = Mathf.LerpAngle(a.Hue * 360f, b.Hue * 360f, t);
                    while (num < 0f)
                    {
                        num += 360f;
                    }
                    while (num > 360f)
                    {
                        num -= 360f;
                    }
                    item = num / 360f;
                }
                item2 = Mathf.Lerp(a.Saturation, b.Saturation, t);
            }
            return new HsvaColor(item, item2, Mathf.Lerp(a.Value, b.Value, t), Mathf.Lerp(a.Alpha, b.Alpha, t));
        }
    }
}
