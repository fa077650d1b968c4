/*
 * Groups four nested enums under SharedEnums, each numbered from zero by default;
 * ColorPickerPanel's constructors assign PanelMode.Failed to WidgetKind.
 */
namespace App.Core
{
    public class SharedEnums
    {
        public enum PanelMode
        {
            Button,
            Toggle,
            Slider,
            Failed,
            ColorPicker = Failed
        }

        public enum ToggleState
        {
            Upper,
            Lower,
            Default = Upper,
            Compact = Lower
        }

        public enum TrustRank
        {
            Visitor,
            NewUser,
            User,
            Known,
            Trusted,
            Veteran,
            Legendary,
            Moderator,
            Muted,
            Blocked,
            Friend,
            Nuisance,
            Legend = Legendary,
            Local = Moderator
        }

        public enum DefaultOption
        {
            Default,
            Main = Default
        }
    }
}
