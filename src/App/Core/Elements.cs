using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.XR;

using VRC;
using VRC.Core;
using VRC.DataModel;
using VRC.DataModel.Core;
using VRC.Networking;
using VRC.SDKBase;
using VRC.UI;

using MelonLoader;
using UnhollowerRuntimeLib;

using App.Ui;

namespace App.Core
{
    public class MenuEntry
    {
        public string Label = Localization.Strings.elj();
        public string Tooltip = Localization.Strings.elj();
        public bool IsVisible = true;
        public bool IsPersistent = true;
        public string AltLabel = Localization.Strings.elj();
        public string AltTooltip = Localization.Strings.elj();
        public Func<bool> EnabledCheck;
        public Func<float> ValueGetter;
        public SharedEnums.PanelMode Kind;
        public SharedEnums.ToggleState? Mode;
        public Action OnActivate;
        public Action OnConfirm;
        public Action OnCancel;
        public Action<float> OnValueChanged;
        public SliderWidget.SliderSettings SliderOptions;
        public Color? BackgroundColor;
        public Color? TextColor;
        public List<KeyCode> Keybinds;
        public EntryDetails Details;

        public MenuEntry(string label, Action onActivate, string tooltip, bool isVisible = true, bool isPersistent = true, SharedEnums.ToggleState? mode = default(SharedEnums.ToggleState?), Color? backgroundColor = default(Color?), Color? textColor = default(Color?), List<KeyCode> keybinds = null)
        {
            this.Label = label;
            this.OnActivate = onActivate;
            this.Tooltip = tooltip;
            this.IsVisible = isVisible;
            this.IsPersistent = isPersistent;
            this.Kind = SharedEnums.PanelMode.Button;
            this.Mode = mode;
            this.BackgroundColor = backgroundColor;
            this.TextColor = textColor;
            this.Keybinds = keybinds;
        }

        public MenuEntry(string altLabel, Action onConfirm, string altTooltip, Action onCancel, string tooltip, Func<bool> enabledCheck, bool isVisible = true, bool isPersistent = true, Color? backgroundColor = default(Color?), Color? textColor = default(Color?), List<KeyCode> keybinds = null)
        {
            this.AltLabel = altLabel;
            this.AltTooltip = altTooltip;
            this.OnConfirm = onConfirm;
            this.OnCancel = onCancel;
            this.Tooltip = tooltip;
            this.IsVisible = isVisible;
            this.IsPersistent = isPersistent;
            this.EnabledCheck = enabledCheck;
            this.Kind = SharedEnums.PanelMode.Toggle;
            this.BackgroundColor = backgroundColor;
            this.TextColor = textColor;
            this.Keybinds = keybinds;
        }

        public MenuEntry(string label, Action<float> onValueChanged, string tooltip, Func<float> valueGetter, SliderWidget.SliderSettings sliderOptions, bool isVisible = true, bool isPersistent = true, SharedEnums.ToggleState? mode = default(SharedEnums.ToggleState?), Color? backgroundColor = default(Color?), Color? textColor = default(Color?), List<KeyCode> keybinds = null)
        {
            this.Label = label;
            this.OnValueChanged = onValueChanged;
            this.Tooltip = tooltip;
            this.ValueGetter = valueGetter;
            this.SliderOptions = sliderOptions;
            this.Kind = SharedEnums.PanelMode.Slider;
            this.IsVisible = isVisible;
            this.IsPersistent = isPersistent;
            this.Mode = mode;
            this.BackgroundColor = backgroundColor;
            this.TextColor = textColor;
            this.Keybinds = keybinds;
        }

        public MenuEntry(string label, string tooltip, EntryDetails details, bool isVisible = true, bool isPersistent = true)
        {
            this.Label = label;
            this.Tooltip = tooltip;
            this.Details = details;
            this.Kind = SharedEnums.PanelMode.ColorPicker;
            this.IsVisible = isVisible;
            this.IsPersistent = isPersistent;
        }

        public static MenuEntry CreateEmpty()
        {
            return new MenuEntry(Localization.Strings.elj(), (Action) null, Localization.Strings.elj(), false, true, default(SharedEnums.ToggleState?), default(Color?), default(Color?), (List<KeyCode>) null);
        }

        public void Trigger(bool confirmed)
        {
            if (confirmed)
            {
                this.OnConfirm();
                return;
            }

            this.OnCancel();
        }
    }

    public class EntryDetails
    {
        public string Title;
        public string Description;
        public Action<Color> OnColorChanged;
        public Action OnClick;
        public Func<Color> GetColor;
    }

    public class InputPopupHelper
    {
        private static List<MethodInfo> popupMethods;

        internal static List<MethodInfo> PopupMethods
        {
            get
            {
                if (popupMethods == null)
                {
                    try
                    {
                        popupMethods = (from m in typeof(VRCUiPopupManager).GetMethods()
                                        where m.Name.StartsWith(Localization.Strings.feq()) && !m.Name.Contains(Localization.Strings.fer())
                                        select m).Reverse().ToList();
                    }
                    catch (Exception ex)
                    {
                        if (SettingsManager.IsMigrated == true)
                        {
                            MelonLogger.Error(ex.Message + Environment.NewLine + ex.StackTrace);
                        }
                    }
                }
                return popupMethods;
            }
            private set
            {
                popupMethods = value;
            }
        }

        public static void ShowInputPopup(string title, string placeholder, Action<string> onSubmit)
        {
            Action<string, Il2CppSystem.Collections.Generic.List<KeyCode>, Text> onComplete = delegate (string text, Il2CppSystem.Collections.Generic.List<KeyCode> keys, Text label)
            {
                onSubmit(text);
            };
            var result = ColorUtil.InvokeFirstWorking(PopupMethods, VRCUiPopupManager.field_Private_Static_VRCUiPopupManager_0, new object[] { title, Localization.Strings.elj(), InputField.InputType.Standard, false, placeholder, DelegateSupport.ConvertDelegate<Il2CppSystem.Action<string, Il2CppSystem.Collections.Generic.List<KeyCode>, Text>>(onComplete), null, Localization.Strings.enh(), true, null, false, 0 });
            if (result != null) PopupMethods = new List<MethodInfo> { result.Item1 };
        }
    }
}
