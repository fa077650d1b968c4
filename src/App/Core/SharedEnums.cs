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
            Idle,
            Loading,
            Ready,
            Failed
        }

        public enum ToggleState
        {
            Off,
            On
        }

        public enum InputPhase
        {
            Phase0,
            Phase1,
            Phase2,
            Phase3,
            Phase4,
            Phase5,
            Phase6,
            Phase7,
            Phase8,
            Phase9,
            Phase10,
            Phase11
        }

        public enum DefaultOption
        {
            Default
        }
    }
}
