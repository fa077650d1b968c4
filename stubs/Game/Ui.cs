// Stand-in for VRChat's menu classes (QuickMenu, VRCUiManager, VRCUiPopupManager, VRCUiPopup,
// VRCUiCursorManager, VRCUiCursor, PageUserInfo, PageAvatar, SimpleAvatarPedestal, UiAvatarList,
// UiTooltip, ButtonReaction, ImageThreeSlice) - the game is not available here. They sit on the
// UI scene's objects; menus and popups keep their open state, and the input popup keeps its
// callback until the Host answers it (GameWorld.AnswerInput).
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;
using VRC.Core;
using VRC.SDKBase.Validation.Performance.Stats;
using StandIn.Game;

public class QuickMenu : MonoBehaviour
{
    private static QuickMenu instance;

    /// <summary>The user selected in the quick menu.</summary>
    public APIUser field_Private_APIUser_0;
    /// <summary>True while the quick menu is open.</summary>
    public bool field_Private_Boolean_0;

    public static QuickMenu Method_Public_Static_get_QuickMenu_0() => GameSingleton.Get(ref instance);

    public APIUser Method_Public_get_APIUser_PDM_0() => field_Private_APIUser_0;
    public bool Method_Public_get_Boolean_3() => field_Private_Boolean_0;

    /// <summary>Opens or closes the quick menu; opening places the UI in front of the player.</summary>
    public void SetOpen(bool open)
    {
        field_Private_Boolean_0 = open;
        if (open) GameSingleton.Find<VRCUiManager>()?.Method_Public_Void_Boolean_0(true);
    }

    /// <summary>Selects a player (clicking them with the quick menu open); null clears the selection.</summary>
    public void SelectPlayer(VRC.Player player) => field_Private_APIUser_0 = player?.field_Private_APIUser_0;
}

public class VRCUiManager : MonoBehaviour
{
    /// <summary>True while the big menu (MenuContent) is open.</summary>
    public bool field_Private_Boolean_0;

    public bool Method_Internal_get_Boolean_0() => field_Private_Boolean_0;

    /// <summary>Opens or closes the big menu; opening places the UI in front of the player.</summary>
    public void SetMenuOpen(bool open)
    {
        field_Private_Boolean_0 = open;
        if (open) Method_Public_Void_Boolean_0(true);
    }

    /// <summary>
    /// Places the menus in front of the player: at the camera, turned to its heading, scaled like
    /// the tracking space. The game calls it when a menu opens (true) and every frame while one is
    /// open (false). Harmony target.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Method_Public_Void_Boolean_0(bool recenter)
    {
        var camera = VRCVrCamera.Method_Public_Static_VRCVrCamera_0()?.field_Public_Camera_0;
        if (camera == null) return;
        transform.position = camera.transform.position;
        transform.rotation = Quaternion.Euler(0f, camera.transform.eulerAngles.y, 0f);
        var tracking = GameSingleton.Find<VRCTrackingManager>();
        transform.localScale = tracking != null ? tracking.transform.localScale : Vector3.one;
    }
}

/// <summary>A popup window; the manager fills in what it shows.</summary>
public class VRCUiPopup : MonoBehaviour
{
    public string field_Public_String_0;
    public string field_Public_String_1;
}

public class VRCUiPopupManager : MonoBehaviour
{
    private static VRCUiPopupManager instance;
    private Il2CppSystem.Action<string, Il2CppSystem.Collections.Generic.List<KeyCode>, Text> pendingInput;

    public static VRCUiPopupManager field_Private_Static_VRCUiPopupManager_0
    {
        get => GameSingleton.Get(ref instance);
        set => instance = value;
    }

    /// <summary>Title and body of the open popup; null when none is open.</summary>
    public string CurrentTitle { get; private set; }
    public string CurrentBody { get; private set; }
    public bool InputPending => pendingInput != null;

    /// <summary>True while a popup is open.</summary>
    public bool Method_Public_get_Boolean_0() => CurrentTitle != null;

    /// <summary>Shows the standard popup with a title and a text.</summary>
    public void Method_Public_Void_String_String_0(string title, string body)
    {
        pendingInput = null;
        Show("StandardPopupV2", title, body);
    }

    /// <summary>
    /// Shows the text-input popup. onComplete is kept until the user submits (GameWorld.AnswerInput);
    /// onPopupShown is called with the popup at once.
    /// </summary>
    public void Method_Public_Void_String_String_InputType_Boolean_String_Action_3_String_List_1_KeyCode_Text_Action_String_Boolean_Action_1_VRCUiPopup_Boolean_Int32_0(
        string title, string initialText, InputField.InputType inputType, bool useNumericKeypad, string placeholder,
        Il2CppSystem.Action<string, Il2CppSystem.Collections.Generic.List<KeyCode>, Text> onComplete,
        Il2CppSystem.Action onCancel, string submitButtonText, bool hideOnSubmit,
        Il2CppSystem.Action<VRCUiPopup> onPopupShown, bool startOnLeft, int characterLimit)
    {
        var popup = Show("InputPopup", title, placeholder);
        pendingInput = onComplete;
        onPopupShown?.Invoke(popup);
    }

    /// <summary>Submits text to the open input popup; false when none is waiting.</summary>
    public bool SubmitInput(string text)
    {
        var onComplete = pendingInput;
        if (onComplete == null) return false;
        var label = transform.Find("InputPopup")?.GetComponentInChildren<Text>();
        Close();
        onComplete.Invoke(text, new Il2CppSystem.Collections.Generic.List<KeyCode>(), label);
        return true;
    }

    /// <summary>Closes the open popup (its close button).</summary>
    public void Close()
    {
        pendingInput = null;
        CurrentTitle = CurrentBody = null;
        foreach (var popup in GetComponentsInChildren<VRCUiPopup>(true)) popup.gameObject.SetActive(false);
    }

    private VRCUiPopup Show(string child, string title, string body)
    {
        foreach (var open in GetComponentsInChildren<VRCUiPopup>(true)) open.gameObject.SetActive(false);
        CurrentTitle = title ?? "";
        CurrentBody = body ?? "";
        GameWorld.Log("Popup \"" + CurrentTitle + "\": " + CurrentBody);
        var popup = transform.Find(child)?.GetComponent<VRCUiPopup>();
        if (popup == null) return null;
        popup.field_Public_String_0 = CurrentTitle;
        popup.field_Public_String_1 = CurrentBody;
        var texts = popup.GetComponentsInChildren<Text>(true);
        if (texts.Length > 0) texts[0].text = CurrentTitle;
        if (texts.Length > 1) texts[1].text = CurrentBody;
        popup.gameObject.SetActive(true);
        return popup;
    }
}

public class VRCUiCursorManager : MonoBehaviour
{
    private static VRCUiCursorManager instance;

    public static VRCUiCursorManager field_Private_Static_VRCUiCursorManager_0
    {
        get => GameSingleton.Get(ref instance);
        set => instance = value;
    }

    /// <summary>Mouse, left hand, right hand and gaze cursors.</summary>
    public VRCUiCursor field_Public_VRCUiCursor_0, field_Public_VRCUiCursor_1, field_Public_VRCUiCursor_2, field_Public_VRCUiCursor_3;
}

public class VRCUiCursor : MonoBehaviour
{
    /// <summary>The cursor's tint.</summary>
    public Color field_Public_Color_0 = Color.white;
}

/// <summary>The big menu's page about one user; its buttons block and mute that user.</summary>
public class PageUserInfo : MonoBehaviour
{
    public APIUser field_Public_APIUser_0;

    public void ToggleBlock() => ModerationManager.Method_Public_Static_get_ModerationManager_0()?.Toggle(field_Public_APIUser_0, ApiPlayerModeration.ModerationType.Block);
    public void ToggleMute() => ModerationManager.Method_Public_Static_get_ModerationManager_0()?.Toggle(field_Public_APIUser_0, ApiPlayerModeration.ModerationType.Mute);
}

/// <summary>The avatar page; its change button wears the avatar on its pedestal.</summary>
public class PageAvatar : MonoBehaviour
{
    public SimpleAvatarPedestal field_Public_SimpleAvatarPedestal_0;

    /// <summary>Starts wearing the pedestal's avatar; it is loaded and worn on the next frame.</summary>
    public void ChangeToSelectedAvatar()
    {
        var avatar = field_Public_SimpleAvatarPedestal_0?.field_Internal_ApiAvatar_0;
        if (avatar?.id == null) return;
        GameWorld.RequestLocalAvatar(avatar.id);
    }
}

/// <summary>Shows one avatar and reports its performance stats once it is built.</summary>
public class SimpleAvatarPedestal : MonoBehaviour
{
    public ApiAvatar field_Internal_ApiAvatar_0;
    /// <summary>Called with (avatar id, preview object, stats) when the pedestal has built an avatar.</summary>
    public Il2CppSystem.Action<string, GameObject, AvatarPerformanceStats> field_Internal_Action_3_String_GameObject_AvatarPerformanceStats_0;

    /// <summary>Builds a preview of the avatar on the pedestal, then reports its stats.</summary>
    public void ShowAvatar(ApiAvatar avatar)
    {
        field_Internal_ApiAvatar_0 = avatar;
        var old = transform.Find("AvatarPreview");
        if (old != null) Destroy(old.gameObject);
        if (avatar == null) return;
        var preview = AvatarBuilder.Build(GameWorld.SpecOf(avatar), "AvatarPreview");
        preview.transform.SetParent(transform, false);
        field_Internal_Action_3_String_GameObject_AvatarPerformanceStats_0?.Invoke(avatar.id, preview, new AvatarPerformanceStats());
    }
}

/// <summary>A row of avatars on the avatar page.</summary>
public class UiAvatarList : MonoBehaviour
{
    /// <summary>Where the row takes its avatars from.</summary>
    public enum EnumNPublicSealedvaInPuMiFaSpClPuLiCrUnique { InWorlds, Public, Mine, Favorites, SpecificList, Cloned, PublicQuest, Licensed, Created }

    public EnumNPublicSealedvaInPuMiFaSpClPuLiCrUnique field_Public_EnumNPublicSealedvaInPuMiFaSpClPuLiCrUnique_0;
    public bool hideWhenEmpty;
    public bool clearUnseenListOnCollapse;
    public bool startExpanded;
    public int collapseRows = 1;
    public int extendRows = 3;
    public float contractedHeight = 100f;
    public float expandedHeight = 400f;
    /// <summary>Seconds the shown avatars stay cached.</summary>
    public float field_Private_Single_0 = 60f;
    /// <summary>The avatars shown, by id (a value is null until the row resolves it).</summary>
    public Il2CppSystem.Collections.Generic.Dictionary<string, ApiAvatar> field_Private_Dictionary_2_String_ApiAvatar_0 = new Il2CppSystem.Collections.Generic.Dictionary<string, ApiAvatar>();
    /// <summary>The ids a SpecificList row shows.</summary>
    public string[] field_Public_ArrayOf_0;
    /// <summary>The page's pedestal that previews the avatar picked in this row.</summary>
    public SimpleAvatarPedestal field_Public_SimpleAvatarPedestal_0;
    /// <summary>The page last shown by the refresh.</summary>
    public int field_Private_Int32_0;

    /// <summary>
    /// Shows a page of the row: resolves the avatars it lists and puts one entry per avatar under
    /// the row's ViewPort.
    /// </summary>
    public void Method_Protected_Abstract_Virtual_New_Void_Int32_0(int page)
    {
        field_Private_Int32_0 = page;
        var dictionary = field_Private_Dictionary_2_String_ApiAvatar_0;
        if (field_Public_EnumNPublicSealedvaInPuMiFaSpClPuLiCrUnique_0 == EnumNPublicSealedvaInPuMiFaSpClPuLiCrUnique.SpecificList && field_Public_ArrayOf_0 != null)
            foreach (var id in field_Public_ArrayOf_0.Where(id => id != null && !dictionary.ContainsKey(id))) dictionary.Add(id, null);
        foreach (var id in dictionary.Keys.ToList()) dictionary[id] = dictionary[id] ?? GameWorld.FetchAvatar(id);
        var viewPort = transform.Find("ViewPort");
        if (viewPort == null) return;
        foreach (var entry in viewPort.GetComponentsInChildren<Transform>(true).Where(t => t.parent == viewPort).ToList()) Destroy(entry.gameObject);
        foreach (var avatar in dictionary.Values.Where(a => a != null))
        {
            var entry = new GameObject(avatar.id);
            entry.transform.SetParent(viewPort, false);
            entry.AddComponent<Text>().text = avatar.name;
            // Pressing an entry picks it, as in the game.
            var id = avatar.id;
            entry.AddComponent<Button>().onClick.AddListener((System.Action)(() => SelectAvatar(id)));
        }
    }

    /// <summary>Picks an avatar of this row: the page's pedestal shows it.</summary>
    public bool SelectAvatar(string idOrName)
    {
        var avatar = field_Private_Dictionary_2_String_ApiAvatar_0.Values.FirstOrDefault(a => a != null && (a.id == idOrName || a.name == idOrName))
            ?? (field_Private_Dictionary_2_String_ApiAvatar_0.ContainsKey(idOrName ?? "") ? GameWorld.FindAvatar(idOrName) : null);
        if (avatar == null || field_Public_SimpleAvatarPedestal_0 == null) return false;
        field_Public_SimpleAvatarPedestal_0.ShowAvatar(avatar);
        return true;
    }
}

/// <summary>The tooltip of a menu button: text and alternate text.</summary>
public class UiTooltip : MonoBehaviour
{
    public string field_Public_String_0;
    public string field_Public_String_1;
}

/// <summary>The press animation of a menu button.</summary>
public class ButtonReaction : MonoBehaviour { }

/// <summary>A nine-slice image stretched horizontally (nameplate backgrounds).</summary>
public class ImageThreeSlice : Image { }
