// Stand-in for "VRChat started with MelonLoader" (neither can be had here). It builds the game's
// scene, loads the mod the way MelonLoader does (the [MelonInfo] type of App.dll), runs the game's
// frames and takes a person's actions as commands, one a line on standard input:
//   frames N | wait SECONDS | keys K1 K2 ... | click LABEL | slide LABEL VALUE | type TEXT
//   join NAME [AVATAR] | leave NAME | avatar NAME AVATAR | world NAME | event NAME KIND ...
//   select NAME | calibrate | scroll VALUE | show | tree PATH | quit
// Every action runs one frame after it; `keys` holds its keys for that frame only (Escape opens and
// closes the quick menu, as in the game). What the mod logs and what the game does are printed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using MelonLoader;
using StandIn;
using StandIn.Game;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace StandIn.HostProgram
{
    public static class Program
    {
        private static MelonMod mod;

        /// <summary>The engine's frame-rate settings as last printed.</summary>
        private static (int, int) frameRateShown = (Application.targetFrameRate, QualitySettings.vSyncCount);

        public static int Main(string[] args)
        {
            // The game's executable lies in the game folder, so that is the application's base directory.
            AppContext.SetData("APP_CONTEXT_BASE_DIRECTORY", Path.GetFullPath(Environment.CurrentDirectory) + Path.DirectorySeparatorChar);
            GameScene.Build();
            GameWorld.Boot();
            Scene scene = GameWorld.LoadWorld("Home");
            // MelonLoader loads the mod's assembly from its Mods folder and creates its MelonMod.
            mod = Runtime.LoadMod(Assembly.Load(new AssemblyName("App")));
            Guard("OnApplicationStart", () => mod.OnApplicationStart());
            Guard("OnSceneWasLoaded", () => mod.OnSceneWasLoaded(scene.buildIndex, scene.name));
            Frame();
            Frame();
            Console.WriteLine("[Host] ready");

            string line;
            while (!Runtime.QuitRequested && (line = Console.In.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                Console.WriteLine("> " + line);
                if (line == "quit")
                {
                    break;
                }
                try
                {
                    Run(line);
                }
                catch (Exception e)
                {
                    Console.WriteLine("[Host] " + e.Message);
                }
            }
            if (Runtime.QuitRequested)
            {
                Console.WriteLine("[Host] the game quits");
            }
            Guard("OnApplicationQuit", () => mod.OnApplicationQuit());
            Console.Out.Flush();
            return 0;
        }

        private static void Guard(string what, Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                MelonLogger.Error(what + ": " + e);
            }
        }

        /// <summary>
        /// One game frame: the game's own update (avatar loads, a portal the mod asked for, menu
        /// placement), then the mod's frame.
        /// </summary>
        private static void Frame()
        {
            GameWorld.Update();
            if (GameWorld.EnterPendingPortal(out Scene scene))
            {
                Guard("OnSceneWasLoaded", () => mod.OnSceneWasLoaded(scene.buildIndex, scene.name));
            }
            Runtime.RunFrame(mod);
            if ((Application.targetFrameRate, QualitySettings.vSyncCount) != frameRateShown)
            {
                frameRateShown = (Application.targetFrameRate, QualitySettings.vSyncCount);
                Console.WriteLine("[Host] target frame rate " + Application.targetFrameRate + ", vSync " + QualitySettings.vSyncCount);
            }
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                QuickMenu menu = QuickMenu.Method_Public_Static_get_QuickMenu_0();
                menu.SetOpen(!menu.Method_Public_get_Boolean_3());
                GameWorld.Log("Quick menu " + (menu.Method_Public_get_Boolean_3() ? "opened" : "closed"));
            }
        }

        private static void Run(string line)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            string rest = line.Substring(words[0].Length).Trim();
            switch (words[0])
            {
                case "frames":
                    for (int i = 0; i < int.Parse(words[1]) && !Runtime.QuitRequested; i++)
                    {
                        Frame();
                    }
                    return;
                case "wait":
                    float end = Time.time + float.Parse(words[1], CultureInfo.InvariantCulture);
                    while (Time.time < end - 0.0001f && !Runtime.QuitRequested)
                    {
                        Frame();
                    }
                    return;
                case "keys":
                    Runtime.SetHeldKeys(words.Skip(1).Select(ParseKey));
                    break;
                case "scroll":
                    Runtime.SetScroll(float.Parse(words[1], CultureInfo.InvariantCulture));
                    break;
                case "click":
                    Click(rest);
                    break;
                case "slide":
                    int split = rest.LastIndexOf(' ');
                    Slide(rest.Substring(0, split).Trim(), float.Parse(rest.Substring(split + 1), CultureInfo.InvariantCulture));
                    break;
                case "type":
                    if (!GameWorld.AnswerInput(rest))
                    {
                        Console.WriteLine("[Host] no input popup is open");
                    }
                    break;
                case "join":
                    GameWorld.Join(words[1], words.Length > 2 ? string.Join(" ", words.Skip(2)) : null);
                    break;
                case "leave":
                    if (!GameWorld.Leave(words[1]))
                    {
                        Console.WriteLine("[Host] no player " + words[1]);
                    }
                    break;
                case "avatar":
                    if (!GameWorld.ChangeAvatar(words[1], string.Join(" ", words.Skip(2))))
                    {
                        Console.WriteLine("[Host] no player " + words[1]);
                    }
                    break;
                case "world":
                    Scene scene = GameWorld.LoadWorld(rest);
                    Guard("OnSceneWasLoaded", () => mod.OnSceneWasLoaded(scene.buildIndex, scene.name));
                    break;
                case "event":
                    Console.WriteLine("[Host] event " + GameWorld.SendEvent(words[1], words[2], words.Skip(3).ToArray()));
                    break;
                case "select":
                    if (!GameWorld.SelectPlayer(rest))
                    {
                        Console.WriteLine("[Host] no player " + rest);
                    }
                    break;
                case "calibrate":
                    GameWorld.Calibrate();
                    break;
                case "show":
                    Show();
                    return;
                case "tree":
                    GameObject root = GameObject.Find(rest);
                    if (root == null)
                    {
                        Console.WriteLine("[Host] nothing at " + rest);
                        return;
                    }
                    Tree(root.transform, 0);
                    Transform at = root.transform;
                    Console.WriteLine("[Host] " + rest + " at (" + F(at.position.x) + ", " + F(at.position.y) + ", " + F(at.position.z) + ") rotation ("
                        + F(at.eulerAngles.x) + ", " + F(at.eulerAngles.y) + ", " + F(at.eulerAngles.z) + ") scale ("
                        + F(at.localScale.x) + ", " + F(at.localScale.y) + ", " + F(at.localScale.z) + ")");
                    return;
                default:
                    Console.WriteLine("[Host] unknown command " + words[0]);
                    return;
            }
            Frame();
        }

        private static KeyCode ParseKey(string name)
        {
            if (name.Length == 1 && char.IsDigit(name[0]))
            {
                name = "Alpha" + name;
            }
            return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
        }

        private static string Plain(string text)
        {
            return Regex.Replace(text ?? string.Empty, "<[^>]*>", string.Empty).Trim();
        }

        /// <summary>
        /// The visible texts under an object, in search order, without rich-text tags.
        /// </summary>
        private static List<string> Texts(GameObject gameObject)
        {
            List<string> texts = new List<string>();
            foreach (Component component in gameObject.GetComponentsInChildren<Component>(true))
            {
                if (!component.gameObject.activeInHierarchy || (component is Behaviour behaviour && !behaviour.enabled))
                {
                    continue;
                }
                string text = component is Text legacy ? legacy.text : component is TMP_Text tmp ? tmp.text : null;
                if (!string.IsNullOrWhiteSpace(Plain(text)))
                {
                    texts.Add(Plain(text).Replace("\n", " / "));
                }
            }
            return texts;
        }

        /// <summary>
        /// What a person reads on a button: its texts, or the tooltip of a button that shows only
        /// an image (the page arrows).
        /// </summary>
        private static List<string> Labels(GameObject button)
        {
            List<string> texts = Texts(button);
            UiTooltip tooltip = button.GetComponent<UiTooltip>();
            if (texts.Count == 0 && tooltip != null)
            {
                texts.Add(Plain(tooltip.field_Public_String_0));
            }
            return texts;
        }

        private static bool IsUnder(Transform transform, string rootPath)
        {
            Transform root = GameObject.Find(rootPath)?.transform;
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (t == root)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The title of the colour picker an element sits in (the text its parent keeps under the
        /// parent's own name), or null.
        /// </summary>
        private static string PickerTitle(Transform element)
        {
            Transform title = element.parent?.Find(element.parent.name + "_Text");
            return title == null ? null : Texts(title.gameObject).FirstOrDefault();
        }

        /// <summary>
        /// The texts an element answers to: its own, and each behind its colour picker's title.
        /// </summary>
        private static IEnumerable<string> Named(Transform element, List<string> texts)
        {
            string title = PickerTitle(element);
            return title == null ? texts : texts.Concat(texts.Select(t => title + " " + t));
        }

        /// <summary>
        /// Presses the visible button whose text is label (a picker's buttons also as "TITLE
        /// LABEL"); buttons on the quick menu come first.
        /// </summary>
        private static void Click(string label)
        {
            List<Button> buttons = Resources.FindObjectsOfTypeAll<Button>()
                .Where(b => b.gameObject.activeInHierarchy && b.interactable && Named(b.transform, Labels(b.gameObject)).Any(t => t == label))
                .OrderBy(b => IsUnder(b.transform, "UserInterface/QuickMenu") ? 0 : 1)
                .ToList();
            if (buttons.Count == 0)
            {
                Console.WriteLine("[Host] no visible button \"" + label + "\"");
                return;
            }
            QuickMenu menu = QuickMenu.Method_Public_Static_get_QuickMenu_0();
            if (IsUnder(buttons[0].transform, "UserInterface/QuickMenu") && !menu.Method_Public_get_Boolean_3())
            {
                menu.SetOpen(true);
            }
            buttons[0].onClick.Invoke();
        }

        /// <summary>
        /// Moves the visible slider whose label starts with label to value. A slider's label is the
        /// text beside it under its own name (a picker's channel, also as "TITLE Green:"), else its
        /// parent's texts.
        /// </summary>
        private static void Slide(string label, float value)
        {
            Slider slider = Resources.FindObjectsOfTypeAll<Slider>()
                .Where(s => s.gameObject.activeInHierarchy && s.interactable)
                .FirstOrDefault(s => Named(s.transform, Texts((s.transform.parent?.Find(s.name + "_Text") ?? s.transform.parent ?? s.transform).gameObject))
                    .Any(t => t == label || t.StartsWith(label + " ")));
            if (slider == null)
            {
                Console.WriteLine("[Host] no visible slider \"" + label + "\"");
                return;
            }
            slider.value = value;
        }

        /// <summary>
        /// Prints the open quick-menu page, widget by widget, and any open popup.
        /// </summary>
        private static void Show()
        {
            Transform menu = QuickMenu.Method_Public_Static_get_QuickMenu_0().transform;
            foreach (Transform page in Children(menu).Where(p => p.gameObject.activeSelf && p.name != "QuickModeTabs" && p.name != "QuickMenu_NewElements"))
            {
                Console.WriteLine("[Host] page " + page.name);
                foreach (Transform widget in Children(page).Where(w => w.gameObject.activeSelf))
                {
                    List<string> texts = Labels(widget.gameObject);
                    Slider slider = widget.GetComponentInChildren<Slider>();
                    Transform on = widget.Find("ON");
                    string kind = slider != null ? "slider" : on != null ? "switch " + (on.gameObject.activeSelf ? "[on]" : "[off]") : widget.GetComponentInChildren<Button>() != null ? "button" : "text";
                    string value = slider != null ? " = " + slider.value.ToString(CultureInfo.InvariantCulture) + " (" + slider.minValue.ToString(CultureInfo.InvariantCulture) + ".." + slider.maxValue.ToString(CultureInfo.InvariantCulture) + ")" : string.Empty;
                    if (texts.Count > 0 || slider != null)
                    {
                        Console.WriteLine("[Host]   " + kind + ": " + string.Join(" | ", texts) + value);
                    }
                }
            }
            VRCUiPopupManager popups = VRCUiPopupManager.field_Private_Static_VRCUiPopupManager_0;
            if (popups != null && popups.Method_Public_get_Boolean_0())
            {
                Console.WriteLine("[Host] popup " + popups.CurrentTitle + ": " + popups.CurrentBody);
            }
            if (popups != null && popups.InputPending)
            {
                Console.WriteLine("[Host] input popup is open");
            }
        }

        private static string F(float value) => value.ToString("0.###", CultureInfo.InvariantCulture);

        /// <summary>
        /// What a person sees of a camera, light, terrain or the player's locomotion.
        /// Also the highlight colour, and of a graphic its own material, font size and sprite.
        /// </summary>
        private static string Values(Component component)
        {
            switch (component)
            {
                case Camera c:
                    Vector3 p = c.transform.position;
                    return " near=" + F(c.nearClipPlane) + " far=" + F(c.farClipPlane) + " fov=" + F(c.fieldOfView) + " focal=" + F(c.focalLength)
                        + " hdr=" + c.allowHDR + " msaa=" + c.allowMSAA + (c.orthographic ? " ortho=" + F(c.orthographicSize) : string.Empty)
                        + " at (" + F(p.x) + ", " + F(p.y) + ", " + F(p.z) + ")";
                case Light l:
                    return " " + l.type + " intensity=" + F(l.intensity) + " range=" + F(l.range);
                case Terrain t:
                    return " detail=" + F(t.detailObjectDistance) + " trees=" + F(t.treeDistance) + " billboards=" + F(t.treeBillboardDistance);
                case RawImage r when r.texture != null && r.texture.width > 0:
                    return " texture " + r.texture.width + "x" + r.texture.height;
                case LocomotionInputController m:
                    return " walk=" + F(m.walkSpeed) + " run=" + F(m.runSpeed) + " strafe=" + F(m.strafeSpeed);
                case VRC.SDKBase.VRC_MirrorReflection mirror:
                    return " layers=" + mirror.m_ReflectLayers.value + " aa=" + mirror.maximumAntialiasing + " resolution=" + mirror.mirrorResolution
                        + " max=" + VRC.SDKBase.VRC_MirrorReflection.MAX_AUTO_DESKTOP_RESOLUTION_WIDTH + "x" + VRC.SDKBase.VRC_MirrorReflection.MAX_AUTO_DESKTOP_RESOLUTION_HEIGHT;
                case VRC.SDKBase.VRC_Pickup pickup:
                    return " pickupable=" + pickup.pickupable;
                case HighlightsFX highlight when highlight.field_Protected_Material_0 != null:
                    return " highlight #" + ColorUtility.ToHtmlStringRGB(highlight.field_Protected_Material_0.GetColor("_HighlightColor"));
                case Graphic g:
                    Sprite sprite = (g as Image)?.sprite;
                    return (g.material.name != "Default UI Material" ? " material " + g.material.name : string.Empty) + (g is TMP_Text tmp ? " font " + F(tmp.fontSize) + (tmp.isOverlay ? " overlay" : string.Empty) : string.Empty)
                        + (sprite == null ? string.Empty : " sprite " + (sprite.texture == null ? sprite.name : sprite.texture.width + "x" + sprite.texture.height + "@" + F(sprite.rect.x) + "," + F(sprite.rect.y))
                        + " size " + F(g.rectTransform.sizeDelta.x) + "x" + F(g.rectTransform.sizeDelta.y));
                default:
                    return string.Empty;
            }
        }

        private static IEnumerable<Transform> Children(Transform parent)
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                yield return parent.GetChild(i);
            }
        }

        /// <summary>
        /// Prints a subtree: names, inactive flags, component kinds, texts and colours.
        /// </summary>
        private static void Tree(Transform transform, int depth)
        {
            GameObject gameObject = transform.gameObject;
            List<string> parts = new List<string> { new string(' ', depth * 2) + gameObject.name };
            if (!gameObject.activeSelf)
            {
                parts.Add("(inactive)");
            }
            foreach (Component component in gameObject.GetComponents<Component>())
            {
                if (component is Transform)
                {
                    continue;
                }
                string part = component.GetType().Name;
                if (component is Behaviour behaviour && !behaviour.enabled || component is Renderer renderer && !renderer.enabled)
                {
                    part += "(off)";
                }
                if (component is Text legacy)
                {
                    part += " \"" + legacy.text.Replace("\n", "\\n") + "\"";
                }
                else if (component is TMP_Text tmp)
                {
                    part += " \"" + tmp.text.Replace("\n", "\\n") + "\"";
                }
                if (component is Graphic graphic)
                {
                    part += " #" + ColorUtility.ToHtmlStringRGB(graphic.color);
                }
                if (component is Slider slider)
                {
                    part += " " + slider.value.ToString(CultureInfo.InvariantCulture);
                }
                part += Values(component);
                if (component is UiTooltip tooltip && !string.IsNullOrEmpty(tooltip.field_Public_String_0))
                {
                    part += " \"" + tooltip.field_Public_String_0.Replace("\n", "\\n") + "\"";
                }
                parts.Add(part);
            }
            if (transform is RectTransform rect && rect.anchoredPosition != Vector2.zero && transform.root.name == "UserInterface")
            {
                parts.Add("at " + rect.anchoredPosition.x.ToString(CultureInfo.InvariantCulture) + "," + rect.anchoredPosition.y.ToString(CultureInfo.InvariantCulture));
            }
            Console.WriteLine(string.Join(" ", parts));
            foreach (Transform child in Children(transform))
            {
                Tree(child, depth + 1);
            }
        }
    }
}
