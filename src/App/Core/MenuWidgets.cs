/*
 * Builds and manages mod menu widgets by cloning existing game UI objects and then reconfiguring
 * the copies. AvatarRowBuilder copies an avatar list row, and UiWidget holds the layout, colour
 * and enabled state shared by grid widgets. MenuSection clones a panel into a new sub-page, places
 * a button on the parent page that opens it, and adds a back button on the new page.
 * WidgetRegistry's static lists collect created sections and button items, and PlayerEventHub
 * forwards the game's player join and leave delegates to two callback lists once Register
 * succeeds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnhollowerRuntimeLib;
using VRC;
using VRC.Core;
using App.Ui;

namespace App.Core
{
    public class AvatarRowBuilder
    {

        public UiAvatarList AvatarList;
        public Text NameText;
        public GameObject RowObject;
        /// <summary>
        /// Clones the HUD template row next to the original, so the copy shares its parent. It
        /// returns this builder so the caller can reach AvatarList and NameText afterwards.
        /// </summary>
        public AvatarRowBuilder CreateRow(string name, int index)
        {
            GameObject template = QuickMenuNavigator.GetAvatarListContent().transform.Find(Localization.Strings.emm()).gameObject;
            RowObject = GameObject.Instantiate(template, template.transform.parent);
            RowObject.name = name;

            NameText = RowObject.transform.Find(Localization.Strings.emn()).GetComponentInChildren<Text>();


            AvatarList = RowObject.GetComponent<UiAvatarList>();
            // Switches the cloned list to its SpecificList mode, and StopAllCoroutines halts any
            // work the template's copy started when it was instantiated.
            AvatarList.field_Public_EnumNPublicSealedvaInPuMiFaSpClPuLiCrUnique_0 = UiAvatarList.EnumNPublicSealedvaInPuMiFaSpClPuLiCrUnique.SpecificList;
            AvatarList.StopAllCoroutines();
            AvatarList.hideWhenEmpty = true;
            AvatarList.clearUnseenListOnCollapse = true;
            AvatarList.startExpanded = false;
            AvatarList.collapseRows = 1;
            AvatarList.extendRows = 4;
            // Heights are derived from the template's values: a contracted height of 100 becomes
            // 80, and an expanded height of 400 becomes 400 * 1.5 - 75 = 525.
            AvatarList.contractedHeight = AvatarList.contractedHeight - 20.0f;
            AvatarList.expandedHeight = AvatarList.expandedHeight * 1.5f - 75f;
            AvatarList.gameObject.SetActive(true);


            AvatarList.field_Private_Single_0 = 3600.0f;

            NameText.text = name;
            // The sibling index sets the row's order among the rows under the shared parent.
            RowObject.transform.SetSiblingIndex(index);

            return this;
        }
    }
    public class UiWidget
    {

        /// <summary>
        /// Added to the column and row in PlaceInGrid, in grid cells of 420 units.
        /// </summary>
        protected Vector2 GridOffset;
        /// <summary>
        /// SavedSize and SavedPosition stay zero until CaptureLayout runs, and MoveTo measures its
        /// offset from SavedPosition.
        /// </summary>
        protected Vector2 SavedSize;
        protected Vector2 SavedPosition;
        protected GameObject Root;
        protected SharedEnums.PanelMode WidgetKind;
        protected string BaseName;
        protected string CoordSuffix;
        protected Color BaseColor;
        protected Color BaseTextColor;
        /// <summary>
        /// currentColor and currentTextColor are what SetInteractable(true) reapplies; they are
        /// only set through SetColor and SetTextColor.
        /// </summary>
        private Color currentColor;
        private Color currentTextColor;
        public GameObject GetRoot()
        {
            return Root;
        }

        public Vector2 GetSize()
        {
            // Returns a new vector, so changing the result does not change the saved size.
            return new Vector2(SavedSize.x, SavedSize.y);
        }

        public Vector2 GetPosition()
        {
            return new Vector2(SavedPosition.x, SavedPosition.y);
        }

        /// <summary>
        /// Takes a snapshot of the RectTransform; later moves are not reflected until it is called
        /// again.
        /// </summary>
        public void CaptureLayout()
        {
            RectTransform rect = Root.GetComponent<RectTransform>();
            SavedSize = new Vector2(rect.sizeDelta.x, rect.sizeDelta.y);
            SavedPosition = new Vector2(rect.anchoredPosition.x, rect.anchoredPosition.y);
        }

        public void SetActive(bool active)
        {
            GameObject rootObject = this.Root?.gameObject;
            if (rootObject != null)
            {
                rootObject.SetActive(active);
            }
        }

        /// <summary>
        /// Disabling greys the widget with fixed colours without overwriting the stored current
        /// colours, so re-enabling restores them. The control that is then toggled depends on
        /// WidgetKind, and other kinds only get the colour change.
        /// </summary>
        public void SetInteractable(bool interactable)
        {
            if (this.Root == null)
                return;
            
            if (interactable)
            {
                this.ApplyColor((Color?)this.currentColor);
                this.ApplyTextColor((Color?)this.currentTextColor);
            }
            else
            {
                this.ApplyColor((Color?)new Color(0.5f, 0.5f, 0.5f, 1f));
                this.ApplyTextColor((Color?)new Color(0.7f, 0.7f, 0.7f, 1f));
            }

            switch (this.WidgetKind)
            {
                case SharedEnums.PanelMode.Button:
                    this.Root.gameObject.GetComponent<Button>().interactable = interactable;
                    break;
                case SharedEnums.PanelMode.Slider:
                    this.Root.gameObject.GetComponentInChildren<Slider>().interactable = interactable;
                    break;
                case SharedEnums.PanelMode.Toggle:
                    this.Root.gameObject.GetComponent<Button>().interactable = interactable;
                    break;
                case SharedEnums.PanelMode.ColorPicker:
                    ((ColorPickerPanel)this).SetControlsInteractable(interactable);
                    break;
            }
        }

        /// <summary>
        /// Adds to the current anchored position instead of replacing it, so the cell is relative
        /// to where the widget already sits. For example, column 2 with GridOffset.x of 0.5 moves
        /// it 420 * 2.5 = 1050 units right, and a row moves it down by the same rule.
        /// </summary>
        public void PlaceInGrid(int column, int row)
        {
            this.Root.GetComponent<RectTransform>().anchoredPosition += Vector2.right * (420 * (column + (float)this.GridOffset.x));
            this.Root.GetComponent<RectTransform>().anchoredPosition += Vector2.down * (420 * (row + (float)this.GridOffset.y));
            this.CoordSuffix = Localization.Strings.emo() + column.ToString() + Localization.Strings.emp() + row.ToString() + Localization.Strings.emq();
            // The root and its Button are renamed with the kind and coordinates, so objects can be
            // told apart by cell in the hierarchy. A Button on the root shares its name, so the
            // root's full name is set last.
            this.Root.GetComponent<Button>().name = this.WidgetKind + this.CoordSuffix;
            this.Root.name = this.BaseName + Localization.Strings.emk() + this.WidgetKind + this.CoordSuffix;
        }

        public void MoveTo(float x, float y)
        {
            // The offset is measured from the position saved by CaptureLayout, not from the
            // current position, so repeated calls do not add up.
            this.Root.GetComponent<RectTransform>().anchoredPosition = new Vector2(this.SavedPosition.x + x, this.SavedPosition.y + y);
        }

        public void SetTooltip(string text)
        {
            // Both tooltip strings get the same text.
            this.Root.GetComponent<UiTooltip>().field_Public_String_1 = text;
            this.Root.GetComponent<UiTooltip>().field_Public_String_0 = text;
        }

            public void Destroy()
            {
                try
                {
                    // Any exception from Destroy is swallowed, so a widget can be destroyed even
                    // when its root is already gone.
                    UnityEngine.Object.Destroy(this.Root);
                }
                catch { }
            }

        /// <summary>
        /// Empty here, so for a plain UiWidget the colour changes in SetInteractable have no
        /// visible effect; subclasses supply the drawing.
        /// </summary>
        public virtual void ApplyColor(Nullable<Color> color)
        {

        }
        /// <summary>
        /// A null colour falls back to BaseColor. The value is only stored; nothing is drawn until
        /// ApplyColor is called.
        /// </summary>
        public void SetColor(Nullable<Color> color)
        {
            if (!color.HasValue)
            {
                color = new Nullable<Color>(this.BaseColor);
            }
            this.currentColor = color.Value;
        }
        protected void SetBaseColor(Color color)
        {
            this.BaseColor = color;
        }


        public virtual void ApplyTextColor(Nullable<Color> color)
        {

        }
        /// <summary>
        /// A null colour falls back to BaseTextColor, the same way SetColor handles a null colour.
        /// </summary>
        public void SetTextColor(Nullable<Color> color)
        {
            if (!color.HasValue)
            {
                color = new Nullable<Color>(this.BaseTextColor);
            }
            this.currentTextColor = color.Value;
        }
        protected void SetBaseTextColor(Color color)
        {
            this.BaseTextColor = color;
        }

        public void SetRootActive(bool active)
        {
            this.Root.SetActive(active);
        }

    }
    /// <summary>
    /// These lists are static and shared across the whole menu; the shown code adds to Sections and
    /// ButtonItems and never removes anything.
    /// </summary>
    public class WidgetRegistry
    {
        public static List<ButtonWidget> EntryItems = new List<ButtonWidget>();
        public static List<ToggleWidget> ToggleItems = new List<ToggleWidget>();
        public static List<SliderWidget> SliderItems = new List<SliderWidget>();
        public static List<MenuSection> Sections = new List<MenuSection>();
        public static List<ColorPickerPanel> ActionItems = new List<ColorPickerPanel>();
        public static List<Button> AllButtons = new List<Button>();
        public static List<ButtonItem> ButtonItems = new List<ButtonItem>();
    }
    public class MenuSection
    {

        private ButtonWidget primary;
        private ButtonWidget secondary;
        private string instanceName;
        private string parentName;

        /// <summary>
        /// The parent section's instance name becomes this page's parent page, so a section must
        /// finish constructing before its children are built.
        /// </summary>
        public MenuSection(MenuSection parent, int column, int row, string text, string tooltip, Nullable<Color> primaryColor = null, Nullable<Color> primaryTextColor = null, Nullable<Color> secondaryColor = null, Nullable<Color> secondaryTextColor = null)
        {
            this.parentName = parent.GetInstanceName();
            this.Initialize(column, row, text, tooltip, primaryColor, primaryTextColor, secondaryColor, secondaryTextColor);
        }

        public MenuSection(string parent, int column, int row, string text, string tooltip, Nullable<Color> primaryColor = null, Nullable<Color> primaryTextColor = null, Nullable<Color> secondaryColor = null, Nullable<Color> secondaryTextColor = null)
        {
            this.parentName = parent;
            this.Initialize(column, row, text, tooltip, primaryColor, primaryTextColor, secondaryColor, secondaryTextColor);
        }

        public void Initialize(int column, int row, string text, string tooltip, Nullable<Color> primaryColor = null, Nullable<Color> primaryTextColor = null, Nullable<Color> secondaryColor = null, Nullable<Color> secondaryTextColor = null)
        {
            // Clones the template panel under the quick menu to serve as this section's page.
            Transform panel = UnityEngine.GameObject.Instantiate(QuickMenuNavigator.GetCameraMenu().transform, QuickMenuNavigator.GetQuickMenu().transform);
            // The page name joins the parent name, column and row with a separator, so two
            // sections in the same cell of the same parent get the same name.
            this.instanceName = parentName + Localization.Strings.emr() + column.ToString() + Localization.Strings.emr() + row.ToString();
            panel.name = this.instanceName;
            // The primary button is placed on the parent page and opens this section's page.
            this.primary = new ButtonWidget(this.parentName, column, row, text, new Action(this.OpenPage), tooltip, primaryColor, primaryTextColor);
            // Clears everything the cloned panel brought with it. This runs after the primary
            // button is made, which lives on the parent page, and before the back button is added
            // to this page.
            foreach (Il2CppSystem.Object child in panel.transform)
            {
                Transform transform = child.Cast<Transform>();
                if (transform != null)
                {
                    UnityEngine.GameObject.Destroy(transform.gameObject);
                }
            }
            // The back button's text defaults to cyan when the caller gives no colour.
            secondaryTextColor ??= Color.cyan;
            WidgetRegistry.Sections.Add(this);
            // The back button sits at column 5, row 2 of this page and returns to the parent page.
            // It is given this section, whose instance name is already set.
            this.secondary = new ButtonWidget(this, 5, 2, Localization.Strings.ems(), new Action(this.OpenParentPage), Localization.Strings.emt(), secondaryColor, secondaryTextColor);
            // Dividing the height by 2.0175 roughly halves the button, and moving it down 96 units
            // shifts it within its cell.
            this.secondary.GetRoot().GetComponent<RectTransform>().sizeDelta /= new Vector2(1f, 2.0175f);
            this.secondary.GetRoot().GetComponent<RectTransform>().anchoredPosition += new Vector2(0f, -96f);
        }

        public string GetInstanceName()
        {
            return this.instanceName;
        }

        public ButtonWidget GetPrimary()
        {
            return this.primary;
        }

        public ButtonWidget GetSecondary()
        {
            return this.secondary;
        }

        /// <summary>
        /// Destroys only the two buttons; the cloned page panel and the entry in
        /// WidgetRegistry.Sections remain.
        /// </summary>
        public void DestroyEntries()
        {
            this.primary.Destroy();
            this.secondary.Destroy();
        }

        private void OpenPage()
        {
            QuickMenuNavigator.OpenQuickMenuPage(this.instanceName);
        }

        private void OpenParentPage()
        {
            QuickMenuNavigator.OpenQuickMenuPage(this.parentName);
        }
    }
    public class ButtonItem
    {
        /// <summary>
        /// Clones the HUD button template under the given parent and removes its existing click
        /// listeners so the copy does not run the template's actions.
        /// </summary>
        public static ButtonItem Create(Transform parent, string text, float x, float y, bool keepLabels = false, Action onClick = null)
        {
            ButtonItem item = new ButtonItem();
            GameObject buttonTemplate = QuickMenuNavigator.GetChangeAvatarButton();
            item.RootObject = GameObject.Instantiate(buttonTemplate, parent);

            Button button = item.RootObject.GetComponentInChildren<Button>();
            button.onClick.RemoveAllListeners();
            item.ClickButton = button;

            // The anchored position is zeroed before the local position is set, so x and y place
            // the button relative to the parent's origin.
            item.RootObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
            item.RootObject.transform.localPosition = new Vector3(x, y);
            // LabelText is the first Text found in the clone, and it receives the caption.
            item.LabelText = item.RootObject.GetComponentInChildren<Text>();
            item.LabelText.text = text;
            // Unless keepLabels is true, Text components with one specific name are destroyed.
            // Only the component is removed, not its GameObject.
            if (keepLabels == false)
            {
                foreach (Component component in item.RootObject.GetComponentsInChildren(Il2CppType.Of<Text>()))
                {
                    if (component.name == Localization.Strings.emu())
                    {
                        GameObject.Destroy(component);
                    }
                }
            }
            item.RootObject.SetActive(true);
            if (onClick != null) { item.SetClickHandler(onClick); }
            WidgetRegistry.ButtonItems.Add(item);
            return item;
        }

        public void SetClickHandler(Action onClick)
        {
            // Replaces the whole click event, so each call leaves exactly one handler on the
            // button.
            this.ClickButton.onClick = new Button.ButtonClickedEvent();
            this.ClickButton.onClick.AddListener(onClick);
        }

        public GameObject RootObject;
        public Button ClickButton;
        public Text LabelText;
    }
    public static class PlayerEventHub
    {
        public enum EventPhase
        {
            Join,
            Leave
        }

        /// <summary>
        /// Set only after both hooks are added, so a call made before the network manager is ready
        /// returns without setting it and can be retried.
        /// </summary>
        private static bool registered;
        public static List<PlayerCallback> JoinCallbacks = new List<PlayerCallback>();
        public static List<PlayerCallback> LeaveCallbacks = new List<PlayerCallback>();

        public delegate void PlayerCallback(VRC.Player player);

        public static void Register()
        {
            // Returns early if already registered or if the manager or its first player delegate
            // is missing.
            if (PlayerEventHub.registered || NetworkManager.field_Internal_Static_NetworkManager_0?.field_Internal_VRCEventDelegate_1_Player_0 == null)
            {
                return;
            }

            // The first player delegate feeds JoinCallbacks. The lambda is cast to the delegate's
            // UnityAction type before it is added to its listener set, and the null-conditional
            // call skips the add if that set is null.
            NetworkManager.field_Internal_Static_NetworkManager_0.field_Internal_VRCEventDelegate_1_Player_0.field_Private_HashSet_1_UnityAction_1_T_0?.Add((UnityEngine.Events.UnityAction<VRC.Player>)new Action<VRC.Player>((VRC.Player player) =>
            {
                EventPhase phase = EventPhase.Join;
                // phase is a constant here, so this always picks JoinCallbacks.
                List<PlayerCallback> callbacks = (phase == EventPhase.Join ? JoinCallbacks : LeaveCallbacks);
                    if (callbacks == null) return;

                // The list is walked in order, and null entries are skipped instead of being
                // called.
                callbacks.ForEach((callback) =>
                {
                    if (callback != null)
                    {
                        callback(player);
                    }
                });
            }));

            // The second player delegate feeds LeaveCallbacks, using the same pattern as the join
            // hook.
            NetworkManager.field_Internal_Static_NetworkManager_0.field_Internal_VRCEventDelegate_1_Player_1.field_Private_HashSet_1_UnityAction_1_T_0?.Add((UnityEngine.Events.UnityAction<VRC.Player>)new Action<VRC.Player>((VRC.Player player) =>
            {
                EventPhase phase = EventPhase.Leave;
                List<PlayerCallback> callbacks = (phase == EventPhase.Join ? JoinCallbacks : LeaveCallbacks);
                if (callbacks == null) return;

                callbacks.ForEach((callback) =>
                {
                    if (callback != null)
                    {
                        callback(player);
                    }
                });
            }));
            // Set even if either listener set was null and its add was skipped, so later calls
            // never try to hook again.
            registered = true;
        }
    }


}
