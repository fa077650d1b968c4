// Stand-in for TextMesh Pro (TMP_Text, TextMeshProUGUI, TMP_FontAsset and the enums the mod sets),
// as the game ships it; the real package is not available here. Labels hold their values.
using System;
using UnityEngine;

namespace TMPro
{
    public enum HorizontalAlignmentOptions { Left = 0x1, Center = 0x2, Right = 0x4, Justified = 0x8, Flush = 0x10, Geometry = 0x20 }
    public enum VerticalAlignmentOptions { Top = 0x100, Middle = 0x200, Bottom = 0x400, Baseline = 0x800, Geometry = 0x1000, Capline = 0x2000 }

    public enum TextAlignmentOptions
    {
        TopLeft = 0x101, Top = 0x102, TopRight = 0x104, TopJustified = 0x108,
        Left = 0x201, Center = 0x202, Right = 0x204, Justified = 0x208,
        BottomLeft = 0x401, Bottom = 0x402, BottomRight = 0x404, BottomJustified = 0x408,
        BaselineLeft = 0x801, Baseline = 0x802, BaselineRight = 0x804,
        MidlineLeft = 0x1001, Midline = 0x1002, MidlineRight = 0x1004,
        CaplineLeft = 0x2001, Capline = 0x2002, CaplineRight = 0x2004,
    }

    public enum TextOverflowModes { Overflow = 0, Ellipsis = 1, Masking = 2, Truncate = 3, ScrollRect = 4, Page = 5, Linked = 6 }
    public enum FontWeight { Thin = 100, ExtraLight = 200, Light = 300, Regular = 400, Medium = 500, SemiBold = 600, Bold = 700, Heavy = 800, Black = 900 }

    [Flags]
    public enum FontStyles
    {
        Normal = 0x0, Bold = 0x1, Italic = 0x2, Underline = 0x4, LowerCase = 0x8, UpperCase = 0x10, SmallCaps = 0x20,
        Strikethrough = 0x40, Superscript = 0x80, Subscript = 0x100, Highlight = 0x200
    }

    public class TMP_FontAsset : UnityEngine.Object
    {
        public static TMP_FontAsset CreateFontAsset(Font font) => new TMP_FontAsset { name = font != null ? font.name + " SDF" : "" };
    }

    public abstract class TMP_Text : UnityEngine.UI.MaskableGraphic
    {
        private TextAlignmentOptions alignmentValue = TextAlignmentOptions.TopLeft;

        public virtual string text { get; set; } = "";
        public TMP_FontAsset font { get; set; }
        public float fontSize { get; set; } = 36f;
        public FontStyles fontStyle { get; set; }
        public FontWeight fontWeight { get; set; } = FontWeight.Regular;
        public bool isOverlay { get; set; }
        public TextOverflowModes overflowMode { get; set; }

        /// <summary>Alignment is the horizontal and vertical flags together, as in TMP.</summary>
        public TextAlignmentOptions alignment { get => alignmentValue; set => alignmentValue = value; }
        public HorizontalAlignmentOptions horizontalAlignment
        {
            get => (HorizontalAlignmentOptions)((int)alignmentValue & 0xFF);
            set => alignmentValue = (TextAlignmentOptions)(((int)alignmentValue & 0xFF00) | (int)value);
        }
        public VerticalAlignmentOptions verticalAlignment
        {
            get => (VerticalAlignmentOptions)((int)alignmentValue & 0xFF00);
            set => alignmentValue = (TextAlignmentOptions)(((int)alignmentValue & 0xFF) | (int)value);
        }
    }

    public class TextMeshProUGUI : TMP_Text { }
}
