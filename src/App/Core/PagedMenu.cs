/*
 * A paged quick-menu grid whose entries are kept in one ordered list and shown twelve at a time.
 * The constructor builds a fixed 4×3 grid in which each cell holds a button, a toggle, a slider
 * and a colour picker stacked on the same spot. It also builds the navigation controls and starts
 * a keybind watcher. The Add methods only append entries. Refresh then hides every widget and
 * shows, for each entry on the current page, the widget of that entry's kind in the cell with the
 * same slot index. Close is also the path that opens the menu, so every opening starts on page one
 * with freshly applied entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using App.Ui;
using MelonLoader;
using UnityEngine;
using UnityEngine.UI;

namespace App.Core
{
	public class PagedMenu
	{
		public string Title;
		public MenuSection Page;
		internal GameObject PageText;
		private ButtonWidget previousButton;
		private ButtonWidget pageIndicator;
		private ButtonWidget nextButton;
		private ButtonWidget resetButton;
		/// <summary>
		/// One description per page, matched by zero-based page index; pages with no description
		/// get the default text.
		/// </summary>
		public List<string> Descriptions = new List<string>();
		/// <summary>
		/// Ordered entries; page p holds entries p*12 through p*12+11, and spacers take a slot like
		/// any other entry.
		/// </summary>
		private List<MenuEntry> entries = new List<MenuEntry>();
		/// <summary>
		/// Slot-keyed widgets 0..11, built once in the constructor; the four lists share keys, so
		/// slot k of each kind sits on the same grid cell.
		/// </summary>
		private SortedList<int, ButtonWidget> buttons = new SortedList<int, ButtonWidget>();
		private SortedList<int, ToggleWidget> toggles = new SortedList<int, ToggleWidget>();
		private SortedList<int, SliderWidget> sliders = new SortedList<int, SliderWidget>();
		private SortedList<int, ColorPickerPanel> colorPickers = new SortedList<int, ColorPickerPanel>();
		/// <summary>
		/// Called at the start of every Close, which is also how the menu is opened.
		/// </summary>
		private Action<PagedMenu> onClose;

		public ButtonWidget Button { get; set; }

		/// <summary>
		/// Shared by every menu: when true, tooltips list an entry's keys, and when false the key
		/// watcher polls an extra second per pass.
		/// </summary>
		public static bool ShowKeyHints = true;

		/// <summary>
		/// Item1 is columns (4) and Item2 is rows (3), giving PageSize 12.
		/// </summary>
		private static Tuple<int, int> gridSize =
			new Tuple<int, int>(4, 3);

		public PagedMenu(MenuSection parent, int column, int row, string title, string tooltip, Color? backgroundColor = null, Color? textColor = null, Color? secondaryColor = null, Color? secondaryTextColor = null, Color? captionColor = null, Action<PagedMenu> onClose = null, Action<PagedMenu> onReset = null)
			: this(parent.GetInstanceName(), column, row, title, tooltip, backgroundColor, textColor, secondaryColor, secondaryTextColor, captionColor, onClose, onReset)
		{
		}

		internal static int PageSize
		{
			get { return gridSize.Item1 * gridSize.Item2; }
		}

		/// <summary>
		/// Zero-based; the navigation buttons wrap it and Refresh clamps it.
		/// </summary>
		private int CurrentPage { get; set; }

		public PagedMenu(string parent, int column, int row, string title, string tooltip, Color? backgroundColor = null, Color? textColor = null, Color? secondaryColor = null, Color? secondaryTextColor = null, Color? captionColor = null, Action<PagedMenu> onClose = null, Action<PagedMenu> onReset = null)
		{
			Title = title;
			this.onClose = onClose;
			
			// The section's primary element is removed right after creation, and the launcher
			// button below opens the page through Close.
			Page = new MenuSection(parent, column, row, Title, Localization.Strings.elj(), backgroundColor, textColor, secondaryColor, secondaryTextColor);
			this.Page.GetPrimary().Destroy();
			this.Button = new ButtonWidget(parent, column, row, this.Title, this.Close, tooltip, backgroundColor, textColor);
			// The page caption is a copy of the quick menu's sub-panel text, placed beside the
			// section's secondary root and shifted by (600, 85).
			PageText = UnityEngine.Object.Instantiate(QuickMenuNavigator.GetPingText(), this.Page.GetSecondary().GetRoot().transform.parent);
			var component1 = this.PageText.GetComponent<Text>();
			component1.fontStyle = FontStyle.Bold;
			var color = captionColor ?? Color.cyan;
			component1.color = color;
			component1.alignment = TextAnchor.MiddleCenter;
			component1.text = Localization.Strings.elj();
			this.PageText.GetComponent<RectTransform>().anchoredPosition += new Vector2(600f, 85f);
			this.buttons.Clear();
			this.toggles.Clear();
			this.sliders.Clear();
			this.colorPickers.Clear();
			// Slot keys run row-major: key = row*4 + column, placed at grid column column+1. For
			// example, key 5 is row 1, column 1, drawn in grid column 2.
			int key = 0;
			for (int index1 = 0; index1 < gridSize.Item2; ++index1)
			{
				for (int index2 = 0; index2 < gridSize.Item1; ++index2)
				{
					this.buttons.Add(key, new ButtonWidget(this.Page, index2 + 1, index1, Localization.Strings.elj(), (Action) null, Localization.Strings.elj(), new Color?(), new Color?()));
					this.toggles.Add(key, new ToggleWidget(this.Page, index2 + 1, index1, Localization.Strings.elj(), (Action) null, Localization.Strings.elj(), (Action) null, Localization.Strings.elj(), new Color?(), new Color?(), false));
					this.sliders.Add(key, new SliderWidget(this.Page, string.Empty, index2 + 1, index1, (Action<float>) null, (SliderWidget.SliderSettings) null));
					this.colorPickers.Add(key, new ColorPickerPanel(this.Page, string.Empty, index2 + 1, index1, (string) null, (string) null, (string) null, (Action<Color>) null, (Action) null, (Func<Color>) null));
					++key;
				}
			}

			// The reset control exists only when a reset callback is given. It runs that callback,
			// then returns to the first page and rebuilds.
			if (onReset != null)
			{
				this.resetButton = new ButtonWidget(this.Page, 5, -1, Localization.Strings.emv(), new Action(() =>
				{
					onReset.Invoke(this);
					this.CurrentPage = 0;
					this.Refresh(false);
				}), Localization.Strings.emw(), backgroundColor, Color.yellow);
				// Halving the height by 2.0175 and raising it by 96 places it in the top half of
				// the cell above the previous button.
				this.resetButton.GetRoot().GetComponent<RectTransform>().sizeDelta /= new Vector2(1f, 2.0175f);
				this.resetButton.GetRoot().GetComponent<RectTransform>().anchoredPosition += new Vector2(0f, 96f);
			}

			
			this.previousButton = new ButtonWidget(this.Page, 5, -1, Localization.Strings.elj(), new Action(() =>
			{
				// Wraps backward: from page 0 it jumps to the last page. With 25 entries,
				// ceil(25/12) - 1 = 2.
				if (this.CurrentPage == 0)
				{
					this.CurrentPage = (int) Math.Ceiling((double) this.entries.Count / (double) PagedMenu.PageSize) - 1;
				}
				else if (this.CurrentPage != 0)
				{
					int previous = this.CurrentPage - 1;
					this.CurrentPage = previous;
				}

				this.Refresh(false);
			}), Localization.Strings.emx(), backgroundColor, textColor);
			this.previousButton.GetRoot().GetComponent<Image>().sprite = QuickMenuNavigator.GetQuickMenu().transform.Find(Localization.Strings.emy()).GetComponent<Image>().sprite;
			this.previousButton.GetRoot().GetComponent<RectTransform>().anchoredPosition += new Vector2(0f, -225f);
			this.pageIndicator = new ButtonWidget(this.Page, 5, 0, Localization.Strings.emz(), (Action) null, Localization.Strings.ena(), new Color?(), new Color?());
			this.pageIndicator.GetRoot().GetComponent<RectTransform>().anchoredPosition += new Vector2(0f, -225f);
			this.nextButton = new ButtonWidget(this.Page, 5, 1, Localization.Strings.elj(), new Action(() =>
			{
				// Index of the last page. From it, next wraps to 0; otherwise it only advances
				// when there is more than one page.
				int num = (int) Math.Ceiling((double) this.entries.Count / (double) PagedMenu.PageSize) - 1;
				if (this.CurrentPage == num)
				{
					this.CurrentPage = 0;
				}
				else if (this.entries.Count > PagedMenu.PageSize)
				{
					int next = this.CurrentPage + 1;
					this.CurrentPage = next;
				}

				this.Refresh(false);
			}), Localization.Strings.enb(), backgroundColor, textColor);
			this.nextButton.GetRoot().GetComponent<Image>().sprite = QuickMenuNavigator.GetQuickMenu().transform.Find(Localization.Strings.enc()).GetComponent<Image>().sprite;
			this.nextButton.GetRoot().GetComponent<RectTransform>().anchoredPosition += new Vector2(0f, -225f);
			// Stripping the reaction, tooltip and image components leaves the page indicator as a
			// plain text label.
			UnityEngine.Object.DestroyObject(this.pageIndicator.GetRoot().GetComponentInChildren<ButtonReaction>());
			UnityEngine.Object.DestroyObject(this.pageIndicator.GetRoot().GetComponentInChildren<UiTooltip>());
			UnityEngine.Object.DestroyObject(this.pageIndicator.GetRoot().GetComponentInChildren<Image>());
			// Keybinds are handled by a coroutine that runs for the life of the game session, not
			// only while the menu is open.
			MelonCoroutines.Start(this.WatchKeybinds());
		}

		public void SetButtonPosition(float a, float b)
		{
			this.Button.MoveTo(a, b);
		}

		/// <summary>
		/// The launcher button and sub-menu entries both call this to show the page, so each
		/// opening runs onClose, resets to page 0 and reapplies all entries before switching.
		/// </summary>
		public void Close()
		{
			if (this.onClose != null)
				this.onClose(this);

			this.CurrentPage = 0;
			this.Refresh(false);
			QuickMenuNavigator.OpenQuickMenuPage(this.Page.GetInstanceName());
		}

		/// <summary>
		/// Creates a child section named Title + separator + label under this page and adds an entry
		/// that opens it. The section is returned so the caller can fill it.
		/// </summary>
		public MenuSection AddPage(string label, int column, int row, string tooltip, SharedEnums.ToggleState? mode = null, bool isVisible = true, bool isPersistent = true, Color? backgroundColor = null, Color? textColor = null, Color? secondaryColor = null, Color? secondaryTextColor = null)
		{
			var path = this.Title + Localization.Strings.emr() + label;
			MenuSection val = new MenuSection(this.Page, column, row, path, tooltip, backgroundColor, textColor, secondaryColor, secondaryTextColor);
			val.GetPrimary().Destroy();
			// The entry captures the new section, so clicking it opens that section by its
			// instance name.
			this.entries.Add(new MenuEntry(label, () => QuickMenuNavigator.OpenQuickMenuPage(val.GetInstanceName()), tooltip, isVisible, isPersistent, mode, backgroundColor, textColor, null));
			return val;
		}

		public PagedMenu AddSubMenu(string title, int column, int row, string tooltip, SharedEnums.ToggleState? mode = null, bool isVisible = true, bool isPersistent = true, Color? backgroundColor = null, Color? textColor = null, Color? secondaryColor = null, Color? secondaryTextColor = null, Color? captionColor = null, Action<PagedMenu> onClose = null, Action<PagedMenu> onReset = null)
		{
			// The nested menu is built inside this page. Its own launcher button is destroyed
			// because the entry added here takes its place.
			var pageTable = new PagedMenu(this.Page, column, row, title, tooltip, backgroundColor, textColor, secondaryColor, secondaryTextColor, captionColor, onClose, onReset);
			this.Page.GetPrimary().Destroy();
			pageTable.Button.Destroy();
			// Opening goes through the sub-menu's Close, which resets it to its first page before
			// showing it.
			this.entries.Add(new MenuEntry(title, () => pageTable.Close(), tooltip, isVisible, isPersistent, mode, backgroundColor, textColor, null));
			return pageTable;
		}

		/// <summary>
		/// Only the data is cleared; the widgets keep showing old content until Refresh runs.
		/// </summary>
		public void ClearEntries()
		{
			this.entries.Clear();
			this.Descriptions.Clear();
		}

		public void AddButton(string label, Action onActivate, string tooltip, SharedEnums.ToggleState? mode = null, bool isVisible = true, bool isPersistent = true, Color? backgroundColor = null, Color? textColor = null, List<KeyCode> keybinds = null)
		{
			this.entries.Add(new MenuEntry(label, onActivate, tooltip, isVisible, isPersistent, mode, backgroundColor, textColor, keybinds));
		}

		public void AddToggle(string onText, Action onEnable, string offText, Action onDisable, string tooltip, Func<bool> enabledCheck, bool isVisible = true, bool isPersistent = true, Color? backgroundColor = null, Color? textColor = null, List<KeyCode> keybinds = null)
		{
			this.entries.Add(new MenuEntry(onText, onEnable, offText, onDisable, tooltip, enabledCheck, isVisible, isPersistent, backgroundColor, textColor, keybinds));
		}

		public void AddSlider(string label, Action<float> onValueChanged, string tooltip, Func<float> valueGetter, SliderWidget.SliderSettings sliderOptions, SharedEnums.ToggleState? mode = null, bool isVisible = true, bool isPersistent = true, Color? backgroundColor = null, Color? textColor = null, List<KeyCode> keybinds = null)
		{
			this.entries.Add(new MenuEntry(label, onValueChanged, tooltip, valueGetter, sliderOptions, isVisible, isPersistent, mode, backgroundColor, textColor, keybinds));
		}

		/// <summary>
		/// Each colour picker entry is followed by a spacer, so it uses two slots of the page.
		/// </summary>
		public void AddColorPicker(string label, string tooltip, EntryDetails details, bool isVisible = true, bool isPersistent = true)
		{
			this.entries.Add(new MenuEntry(label, tooltip, details, isVisible, isPersistent));
			this.AddSpacer();
		}

		public void AddSpacer()
		{
			this.entries.Add(MenuEntry.CreateEmpty());
		}

		/// <summary>
		/// Pads with spacers up to a multiple of 12. For example, 25 entries gain 11 spacers and
		/// become 36, so the next entry added starts a new page.
		/// </summary>
		public void FillPage()
		{
			while (this.entries.Count % PagedMenu.PageSize != 0)
				this.AddSpacer();
		}

		/// <summary>
		/// The argument is passed only to each toggle's SetState.
		/// </summary>
		public void Refresh(bool invokeToggles = false)
		{
			// Every slot widget is hidden and made non-interactive first, so only cells with an
			// entry on the current page reappear. Slider and picker callbacks are unbound so
			// hidden widgets no longer call into old entries.
			this.pageIndicator.SetActive(false);
			foreach (KeyValuePair<int, ButtonWidget> sortedList in this.buttons)
			{
				sortedList.Value.SetActive(false);
				sortedList.Value.SetInteractable(false);
			}

			foreach (KeyValuePair<int, ToggleWidget> keyValuePair in this.toggles)
			{
				keyValuePair.Value.SetActive(false);
				keyValuePair.Value.SetInteractable(false);
			}

			foreach (KeyValuePair<int, SliderWidget> sortedList in this.sliders)
			{
				sortedList.Value.SetValueChangedListener((Action<float>) null);
				sortedList.Value.SetActive(false);
				sortedList.Value.SetInteractable(false);
			}

			foreach (KeyValuePair<int, ColorPickerPanel> sortedList in this.colorPickers)
			{
				sortedList.Value.BindUpperClick((Action<Color>) null);
				sortedList.Value.BindLowerClick((Action) null, (Func<Color>) null);
				sortedList.Value.SetActive(false);
				sortedList.Value.SetInteractable(false);
			}

			// Clamps the page after entries were added or removed. With 13 entries the last index
			// is 1, so a stale page 3 becomes 1; with no entries the page is 0.
			int num = Math.Max(0, (int) Math.Ceiling((double) this.entries.Count / (double) PagedMenu.PageSize) - 1);
			if (this.CurrentPage < 0)
				this.CurrentPage = 0;
			else if (this.CurrentPage > num)
				this.CurrentPage = num;
			// Exactly 12 entries still fit on one page, so navigation and the counter appear only
			// from 13 entries.
			if (this.entries.Count > PagedMenu.PageSize)
			{
				this.pageIndicator.SetActive(true);
				// The counter shows the page as one-based out of the total. For example, on the
				// second of three pages it reads 2 and 3 around the separator text.
				this.pageIndicator.SetText(Localization.Strings.end() + (this.CurrentPage + 1).ToString() + Localization.Strings.ene() + ((int) Math.Ceiling(this.entries.Count / (double) PagedMenu.PageSize)).ToString());
				this.nextButton.SetActive(true);
				this.previousButton.SetActive(true);
			}
			else
			{
				this.nextButton.SetActive(false);
				this.previousButton.SetActive(false);
			}

			if (this.resetButton != null)
			{
				if (this.entries.Count > 0)
				{
					this.resetButton.SetActive(true);
				}
				else
				{
					this.resetButton.SetActive(true);
				}
			}
			
			List<List<MenuEntry>> list = ListUtil.SplitIntoRows<MenuEntry>(this.entries, PagedMenu.PageSize).ToList();
			// The position on the page is the slot key. For example, entry 14 on page 1 is at
			// index 2, so it uses slot 2 (row 0, grid column 3).
			List<MenuEntry> source = this.entries.Count > 0 ? list[this.CurrentPage] : null;
			if (source != null && source.Count > 0)
			{
				for (int index = 0; index < source.Count; ++index)
				{
					SharedEnums.PanelMode kind = source[index].Kind;
					switch (kind)
					{
						case SharedEnums.PanelMode.Button:
							this.ApplyButton(this.buttons[index], source[index]);
							continue;
						case SharedEnums.PanelMode.Toggle:
							this.ApplyToggle(this.toggles[index], source[index], invokeToggles);
							continue;
						case SharedEnums.PanelMode.Slider:
							this.ApplySlider(this.sliders[index], source[index]);
							continue;
						case SharedEnums.PanelMode.ColorPicker:
						{
							this.ApplyColorPicker(this.colorPickers[index], source[index]);
							continue;
						}
					}
				}
			}
			// Uses the description at the current page index when one exists, otherwise the
			// default text. Nothing is written if the caption object is gone.
			if (this.CurrentPage + 1 > this.Descriptions.Count || this.Descriptions.Count <= 0)
			{
				if (!(PageText != null)) return;
				PageText.GetComponent<Text>().text = Localization.Strings.elj();
			}
			else
			{
				if (!(PageText != null)) return;
				PageText.GetComponent<Text>().text = this.Descriptions[this.CurrentPage];
			}
		}

		private void ApplyColorPicker(ColorPickerPanel a, MenuEntry b)
		{
			// The colour is read before Configure so it can be reapplied by the delayed coroutine.
			Color color = b.Details.GetColor.Invoke();
			a.SetRootActive(b.IsVisible);
			a.SetInteractable(b.IsPersistent);
			a.Configure(b.Label, b.Tooltip, b.Details.Title, b.Details.Description, b.Details.OnColorChanged, b.Details.OnClick, b.Details.GetColor);
			MelonCoroutines.Start(RunColorChange(a, color));
		}

		/// <summary>
		/// After 0.1 seconds it sets the picker's colour and preview again to the value read when
		/// the entry was applied.
		/// </summary>
		public static IEnumerator RunColorChange(ColorPickerPanel a, Color b)
		{
			yield return new WaitForSeconds(0.1f);
			a.SetColor(b);
			a.UpdatePreview(b);
		}

		private void ApplyToggle(ToggleWidget a, MenuEntry b, bool g = false)
		{
			a.SetText(b.AltLabel);
			a.SetSecondaryText(b.AltTooltip);
			// The on callback triggers the entry with true and the off callback with false; the
			// shown state comes from EnabledCheck at refresh time.
			a.SetCallbacks(() => b.Trigger(true), () => b.Trigger(false));
			a.SetState(b.EnabledCheck(), g);
			// When key hints are on and the entry has keys, the tooltip gets a new line with the
			// key names joined by the separator.
			a.SetTooltip(string.Concat(b.Tooltip, PagedMenu.ShowKeyHints && (b.Keybinds?.Any() ?? false) ? Environment.NewLine + Localization.Strings.enf() + string.Join(Localization.Strings.eng(), b.Keybinds.Select(w => w.ToString())) : string.Empty));
			a.SetColor(b.BackgroundColor);
			a.ApplyColor(b.BackgroundColor);
			a.SetTextColor(b.TextColor);
			a.ApplyTextColor(b.TextColor);
			a.SetActive(b.IsVisible);
			a.SetInteractable(b.IsPersistent);
		}

		private void ApplyButton(ButtonWidget a, MenuEntry b)
		{
			a.SetText(b.Label);
			a.SetAction(b.OnActivate);
			a.SetTooltip(string.Concat(b.Tooltip, (PagedMenu.ShowKeyHints && (b.Keybinds?.Any() ?? false) ? Environment.NewLine + Localization.Strings.enf() + string.Join(Localization.Strings.eng(), b.Keybinds.Select(w => w.ToString())) : string.Empty)));
			a.SetColor(b.BackgroundColor);
			a.ApplyColor(b.BackgroundColor);
			a.SetTextColor(b.TextColor);
			a.ApplyTextColor(b.TextColor);
			a.SetActive(b.IsVisible);
			a.SetInteractable(b.IsPersistent);
			// Upper and Lower modes shrink the button to a half-height cell. Anything else gets
			// back the size and position it was built with.
			this.ApplyLayout(a, b.Mode);
		}

		private void ApplySlider(SliderWidget a, MenuEntry b)
		{
			// The value is read once here. The listener below keeps the label in sync on later
			// changes, and the coroutine reapplies this value after 0.1 seconds.
			float num = b.ValueGetter.Invoke();
			a.ApplySettings(b.SliderOptions);
			a.SetValue(num);
			a.SetLabelWithValue(b.Label, num, b.SliderOptions.WholeNumbers, b.SliderOptions.Suffix);
			a.SetLabelWithRange(b.Tooltip, b.SliderOptions);
			a.SetColor(b.BackgroundColor);
			a.ApplyColor(b.BackgroundColor);
			a.SetTextColor(b.TextColor);
			a.ApplyTextColor(b.TextColor);
			a.SetActive(b.IsVisible);
			a.SetInteractable(b.IsPersistent);
			a.SetValueChangedListener(value =>
			{
				// The entry is updated first, then the label is redrawn with the new value and the
				// range text.
				b.OnValueChanged(value);
				a.SetLabelWithValue(b.Label, value, b.SliderOptions.WholeNumbers, b.SliderOptions.Suffix);
				a.SetLabelWithRange(b.Tooltip, b.SliderOptions);
			});
			this.ApplyLayout(a, b.Mode);
			MelonCoroutines.Start(RunSliderChange(a, b, num));
		}
		
		public static IEnumerator RunSliderChange(SliderWidget a, MenuEntry b, float g)
		{
			yield return new WaitForSeconds(0.1f);
			a.SetValue(g);
			a.SetLabelWithValue(b.Label, g, b.SliderOptions.WholeNumbers, b.SliderOptions.Suffix);
			a.SetLabelWithRange(b.Tooltip, b.SliderOptions);
		}

		/// <summary>
		/// Works from the size and position CaptureLayout took when the widget was built, so
		/// repeated refreshes do not add up. Upper and Lower divide a non-slider's height by 2.0175
		/// and move it ±96 on y. Sliders keep their size and move by 75 on x and ±75 on y.
		/// </summary>
		private void ApplyLayout(UiWidget a, SharedEnums.ToggleState? b)
		{
			Vector2 sizeDelta = a.GetSize();
			Vector2 anchoredPosition = a.GetPosition();
			GameObject gameObject = a.GetRoot();
			if (b.HasValue)
			{
				switch (b.GetValueOrDefault())
				{
					case SharedEnums.ToggleState.Upper:
						gameObject.GetComponent<RectTransform>().sizeDelta = a is SliderWidget ? sizeDelta : sizeDelta / new Vector2(1f, 2.0175f);
						gameObject.GetComponent<RectTransform>().anchoredPosition = anchoredPosition + new Vector2(a is SliderWidget ? 75f : 0.0f, a is SliderWidget ? 75f : 96f);
						return;
					case SharedEnums.ToggleState.Lower:
						gameObject.GetComponent<RectTransform>().sizeDelta = a is SliderWidget ? sizeDelta : sizeDelta / new Vector2(1f, 2.0175f);
						gameObject.GetComponent<RectTransform>().anchoredPosition = anchoredPosition + new Vector2(a is SliderWidget ? 75f : 0.0f, a is SliderWidget ? -75f : -96f);
						return;
				}
			}
			// A null or other mode writes back the size and position that were just read.
			gameObject.GetComponent<RectTransform>().sizeDelta = sizeDelta;
			gameObject.GetComponent<RectTransform>().anchoredPosition = anchoredPosition;
		}

		private IEnumerator WatchKeybinds()
		{
			// Waits 15 seconds of game time before looking at entries. Only entries present then
			// that have keys and are visible and persistent are watched, and the watcher ends if
			// there are none.
			float startTime = Time.time + 15f;
			while (Time.time < startTime)
			{
				yield return null;
			}
			List<MenuEntry> source = this.entries?.Where(a => a.Keybinds != null && a.Keybinds.Any() && a.IsVisible && a.IsPersistent).ToList();
			if (source == null || !source.Any())
			{
				yield break;
			}

			while (true)
			{
				if (!PagedMenu.ShowKeyHints)
					yield return new WaitForSeconds(1f);
				// Held keys are sorted before being compared with each entry's key list.
				List<KeyCode> keyCodes = KeyboardInput.KeysHeld().ToList();
				keyCodes.Sort();

				foreach (var a in source)
				{
					if (!ListUtil.HaveSameItems<KeyCode>(keyCodes, a.Keybinds, true))
						continue;
					MelonLogger.Msg(ConsoleColor.Cyan, $"{Localization.Strings.fen()}{string.Join(Localization.Strings.eng(), a.Keybinds.Select(w => w.ToString()))}{Localization.Strings.emq()}{Environment.NewLine}{Localization.Strings.feo()}{a.Tooltip}{Localization.Strings.elp()}{Environment.NewLine}{Localization.Strings.fep()}");
					try
					{
						switch (a.Kind)
						{
							case SharedEnums.PanelMode.Button:
								// Buttons run their action. Toggles flip the state reported by
								// EnabledCheck and refresh the page so the widget shows the new
								// state; other kinds are only logged.
								a.OnActivate.Invoke();
								break;
							case SharedEnums.PanelMode.Toggle:
							{
								bool flag = a.EnabledCheck();
								a.Trigger(!flag);
								this.Refresh(false);
								break;
							}
						}
					}
					catch (Exception ex)
					{
						// A failing action is logged only when settings are migrated. The loop
						// then moves to the next entry without the one-second pause.
						if (SettingsManager.IsMigrated)
							MelonLogger.Error($"{ex.Message}{Environment.NewLine}{ex.StackTrace}");
						continue;
					}
					// After a triggered entry the watcher pauses a second, so a held combination
					// fires about once per second instead of every poll.
					yield return new WaitForSeconds(1f);
				}
				yield return new WaitForSeconds(0.1f);
			}
		}

	}
}
