/*
 * The mod's string table: menu labels and tooltips, log and popup messages, file names (relative
 * to SettingsManager.DataFolder), format strings, rich-text colour tags, and the names of scene
 * objects, shaders, material properties and reflected game methods the mod looks up. Every member
 * is a static string; most are no-argument methods, and a few that callers read as values are
 * properties. Values that name scene objects, shaders or game methods must match what the game
 * builds, and format strings carry exactly the placeholders their callers pass.
 */
using System;
using System.IO;

namespace Localization
{
    public static class Strings
    {
        // Keys named as their callers name them, in name order.
        public static string elj() => "";
        public static string elp() => "\"";

        public static string emk() => "_";
        public static string emm() => "Legacy Avatar List";
        public static string emn() => "Button";
        public static string emo() => "(";
        public static string emp() => ",";
        public static string emq() => ")";
        public static string emr() => "_";
        public static string ems() => "Back";
        public static string emt() => "Return to the previous page";
        public static string emu() => "SubText";
        public static string emv() => "Reset";
        public static string emw() => "Restore the defaults of this page";
        public static string emx() => "Previous page";
        public static string emy() => "QuickModeTabs/PreviousPageArrow";
        public static string emz() => "Page";

        public static string ena() => "Current page and page count";
        public static string enb() => "Next page";
        public static string enc() => "QuickModeTabs/NextPageArrow";
        public static string end() => "Page ";
        public static string ene() => " / ";
        public static string enf() => "Keys: ";
        public static string eng() => " + ";
        public static string enh() => "OK";
        public static string eni() => "ButtonFactory: the parent transform is missing.";
        public static string enj() => "ButtonFactory: the button template is missing.";
        public static string enk() => "ButtonFactory: the template has no Button component.";
        public static string eno() => "ShortcutMenu";

        public static string eox() => ":";

        public static string ery() => "FavoriteAvatars.json";

        public static string esi() => "Calibrations.json";
        public static string esj() => "Arial.ttf";
        public static string esk() => "ClockTop";
        public static string esl() => "ClockBottom";
        public static string esm() => "[ ";
        public static string esn() => " ]";
        public static string eso() => "HH:mm";
        public static string esp() => "Friends.json";
        public static string esq() => "No settings profile with id {0}.";
        public static string esr() => "Settings.json";

        public static string etk() => "Open the mod menu";

        public static string eul() => "\" (";
        public static string eum() => " ";
        public static string eur() => "Blocked event ";
        public static string eus() => " from ";
        public static string eut() => " / ";
        public static string euu() => "Blocked event {0} from {1} / {2}: byte array of {3} bytes exceeds {4}";
        public static string euv() => "Blocked event {0} from {1} / {2}: string of {3} characters exceeds {4}";
        public static string euw() => "Blocked event with a NaN position from ";
        public static string eux() => "Blocked event with an infinite position from ";
        public static string euy() => "Blocked event with a far-away position from ";
        public static string euz() => "Blocked event at the local player's position from ";

        public static string eva() => "Blocked event {0} from {1} / {2}: more than {3} in 5 seconds";
        public static string evb() => "Blocked event {0} from {1} / {2}: less than {3} s since the last one";
        public static string evc() => "Blocked network event {0} from {1}";
        public static string evd() => "Blocked network event {0} from {1}: data larger than {2} bytes";
        public static string eve() => "Blocked network event {0} from {1}: more than {2} x {3} in 5 seconds";
        public static string evf() => "sender {0}";
        public static string evh() => "Station_{0}";
        public static string evi() => "PlayerJoins.json";
        public static string evj() => "WorldHistory.json";
        public static string evk() => "https://vrchat.com/home/user/";
        public static string evl() => "ForwardDirection/Avatar";
        public static string evm() => "ForwardDirection/_AvatarMirrorClone";
        public static string evn() => "ForwardDirection/_AvatarShadowClone";
        public static string evo() => "wrld_";
        public static string evp() => "avtr_";
        public static string evq() => "~";
        public static string evr() => "NotificationText";
        public static string evs() => "JoinLeaveText";
        public static string evt() => "_Text";
        public static string evu() => "Unknown";
        public static string evv() => "<color=#FFFF00>+ ";
        public static string evw() => "</color>";
        public static string evx() => "<color=#FF4040>+ ";
        public static string evy() => "<color=#00FF00>+ ";
        public static string evz() => "<color=#FFFF00>- ";

        public static string ewa() => "<color=#FF4040>- ";
        public static string ewb() => "<color=#A0A0A0>- ";
        public static string ewc() => "PlayerPreview";
        public static string ewd() => "PlayerPreviewSmall";
        public static string ewe() => "_Frame";
        public static string ewf() => "_Image";
        public static string ewg() => "PreviewCamera";
        public static string ewm() => "ViewPort";
        public static string ewn() => "private";
        public static string ewo() => "Favorite Button";
        public static string ewp() => "Change Button";
        public static string ewq() => "Favorite Avatar List";
        public static string ewr() => "Public Avatar List";
        public static string ews() => "Personal Avatar List";
        public static string ewt() => "Licensed Avatar List";
        public static string ewu() => "Avatar Worlds (Recently Visited)";
        public static string ewv() => "Avatar Worlds (Random)";
        public static string eww() => "No player with that id is in the room.";
        public static string ewx() => "Avatar of the player (";
        public static string ewy() => "public";
        public static string ewz() => "Avatar added to the favorites.";

        public static string exa() => "Only public avatars can be added (release status ";
        public static string exb() => "Mod Favorites";
        public static string exc() => "AvatarButtons";
        public static string exd() => "Add Favorite";
        public static string exe() => "Avatar Search";
        public static string exf() => "Search Results";
        public static string exg() => "Search";
        public static string exh() => "Author's Avatars";

        public static string eyr() => "Please wait";
        public static string eys() => "You can search again in ";
        public static string eyt() => " seconds.";

        public static string faj() => "UI/Default";
        public static string fak() => "UI/Overlay";
        public static string fal() => "TextMeshPro/Distance Field Overlay";
        public static string fam() => "FX/MirrorReflection";
        public static string fan() => "CursorFrames";
        public static string fao() => "CursorFrame_{0}";
        public static string fap() => "--";
        public static string faq() => "<color=#{0}>{1}</color>";
        public static string fas() => "Mod Menu v";
        public static string fat() => "Save & Rejoin";
        public static string fau() => "Save the settings, refresh colours and cameras, then rejoin this instance";
        public static string fav() => "Save All";
        public static string faw() => "Save the settings of every profile";
        public static string fax() => "Avatar by ID";
        public static string fay() => "Join by ID";
        public static string faz() => "WorldButtons";

        public static string fcw => "Camera Tweaks";
        public static string fcx => "camera_tweaks";
        public static string fcy => "Player Highlights";
        public static string fcz => "player_highlights";

        public static string fda => "_HighlightColor";
        public static string fdb => "_Color";
        public static string fdh() => "LogOverlay";
        public static string fdi() => "log_overlay";
        public static string fdj() => "HH:mm:ss";
        public static string fdk() => " ";
        public static string fdl() => "_Background";
        public static string fdm() => "Camera Switcher";
        public static string fdn() => "camera_switcher";
        public static string fdo() => "CameraSwitcherClone";
        public static string fds() => "Player Overlay";
        public static string fdt() => "player_overlay";
        public static string fdu() => "PlayerOverlay";
        public static string fdv() => "Players in the room: {0}";
        public static string fdw() => "{0}_Tile_{1}_{2}";
        public static string fdx() => " <color=#";
        public static string fdy() => ">(Master)</color>";

        public static string fen() => "Hotkey (";
        public static string feo() => "Runs: \"";
        public static string fep() => "----------------------------------------";
        public static string feq() => "Method_Public_Void_String_String_InputType_Boolean_String_";
        public static string fer() => "PDM";
        public static string fes() => "{0}_Slider({1},{2})";
        public static string fet() => "_Root";
        public static string feu() => "Label";
        public static string fev() => "Slider";
        public static string few() => "DecreaseButton";
        public static string fex() => "<";
        public static string fey() => "IncreaseButton";
        public static string fez() => ">";

        public static string ffa() => " (";
        public static string ffb() => "Decrease by ";
        public static string ffc() => "Increase by ";
        public static string ffd() => " (min ";
        public static string ffe() => ", default ";
        public static string fff() => ", max ";
        public static string ffg() => ")";
        public static string ffh() => "ON";
        public static string ffi() => "OFF";
        public static string ffj() => "Text_Label";
        public static string ffk() => "Text_Secondary";
        public static string ffr() => "Reset";

        public static string fgn() => ") joined";
        public static string fgo() => "\" joined";
        public static string fgp() => "Entered world: ";
        public static string fgq() => "\n";
        public static string fgr() => "HeadCamTarget";
        public static string fgs() => "ForwardDirection/Avatar/Armature/Hips";

        public static string fms() => "Remove Favorite";
        public static string fmt() => "Mod Favorites (";
        public static string fmu() => "Search Avatars";
        public static string fmv() => "Name, avatar id or wearer...";
        public static string fmw() => "Results for \"";
        public static string fmx() => "\" (";
        public static string fmy() => "No results";
        public static string fmz() => "No seen avatar matches the search.";

        public static string fqa() => "SelectRegion";
        public static string fqb() => "Player Nameplate/Canvas/Nameplate/Contents";
        public static string fqc() => "Main/Text Container/Name";
        public static string fqd() => "Main/Background";
        public static string fqe() => "Main/Text Container/Sub Text";
        public static string fqf() => "Main/Glow";
        public static string fqg() => "Icon/User Image";
        public static string fqh() => "Icon/Background";
        public static string fqi() => "ModNameLabel";
        public static string fqj() => "ModTitleLabel";
        public static string fqk() => "ModStatLabel_{0}";
        public static string fql() => "ModPingLabel";
        public static string fqm() => "ModHostLabel";
        public static string fqn() => "FPS: ";
        public static string fqo() => " | Ping: ";
        public static string fqp() => "Master";
        public static string fqq() => "hideAvatarLists";
        public static string fqr() => "avtr_00000000-0000-0000-0000-000000000000";
        public static string fqs() => "That is not an avatar id (avtr_ followed by a GUID).";
        public static string fqt() => ": world id";
        public static string fqu() => "wrld_<guid> or wrld_<guid>:<instance id>";
        public static string fqv() => "That is not a world id (wrld_ followed by a GUID).";
        public static string fqw() => ": instance id";
        public static string fqx() => "12345~private(usr_<guid>)~region(eu)";
        public static string fqy() => "Settings";
        public static string fqz() => "Open the settings pages";

        public static string fra() => "Movement";
        public static string frb() => "Movement speeds and effect strengths";
        public static string frc() => "Avatar Limits";
        public static string frd() => "Limits applied to other players' avatars";
        public static string fre() => "Preview";
        public static string frf() => "Player preview panel and its camera";
        public static string frg() => "Camera Switcher";
        public static string frh() => "Offset and rotation of the adjustable camera";
        public static string fri() => "Event Guard";
        public static string frj() => "Limits for incoming game and network events";
        public static string frk() => "Highlight Colors";
        public static string frl() => "Highlight colour of each trust rank";
        public static string frm() => "Camera";
        public static string frn() => "Clipping, lens and rendering options of the main camera";
        public static string fro() => "Mirror";
        public static string frp() => "Size, position and options of the portable mirror";
        public static string frq() => "Settings";
        public static string frr() => "Strafe Speed";
        public static string frs() => "Strafe speed used while alternate speeds are on";
        public static string frt() => "Reset strafe speed to ";
        public static string fru() => "Walk Speed";
        public static string frv() => "Walk speed used while alternate speeds are on";
        public static string frw() => "Reset walk speed to ";
        public static string frx() => "Mode 1 Strength";
        public static string fry() => "Degrees camera effect mode 1 zooms in";
        public static string frz() => "Reset mode 1 strength to ";

        public static string fsa() => "Mode 2 Strength";
        public static string fsb() => "Degrees camera effect mode 2 zooms out";
        public static string fsc() => "Reset mode 2 strength to ";
        public static string fsd() => "Movement & Effects";
        public static string fse() => "Max Particles";
        public static string fsf() => "Particles allowed on another player's avatar";
        public static string fsg() => "Reset max particles to ";
        public static string fsh() => "Max Particle Systems";
        public static string fsi() => "Particle systems allowed on another player's avatar";
        public static string fsj() => "Reset max particle systems to ";
        public static string fsk() => "Max Polygons";
        public static string fsl() => "Polygons allowed on another player's avatar";
        public static string fsm() => "Reset max polygons to ";
        public static string fsn() => "Max Meshes";
        public static string fso() => "Mesh filters allowed on another player's avatar";
        public static string fsp() => "Reset max meshes to ";
        public static string fsq() => "Max Materials";
        public static string fsr() => "Materials allowed on another player's avatar";
        public static string fss() => "Reset max materials to ";
        public static string fst() => "Max Audio Sources";
        public static string fsu() => "Audio sources allowed on another player's avatar";
        public static string fsv() => "Reset max audio sources to ";
        public static string fsw() => "Avatar Limits";
        public static string fsx() => "Max Animator Bones";
        public static string fsy() => "Animator bones allowed on another player's avatar";
        public static string fsz() => "Reset max animator bones to ";

        public static string fta() => "Max Collision Bodies";
        public static string ftb() => "Physics collision bodies allowed on an avatar";
        public static string ftc() => "Reset max collision bodies to ";
        public static string ftd() => "Max Light Budget";
        public static string fte() => "Light budget allowed on an avatar";
        public static string ftf() => "Reset max light budget to ";
        public static string ftg() => "Max Physics Transforms";
        public static string fth() => "Transforms moved by physics allowed on an avatar";
        public static string fti() => "Reset max physics transforms to ";
        public static string ftj() => "Module 4 Height";
        public static string ftk() => "Highest head height in metres module 4 lets other avatars keep";
        public static string ftl() => "Reset module 4 height to ";
        public static string ftm() => "Max Bone Update Rate";
        public static string ftn() => "Highest dynamic bone update rate on an avatar";
        public static string fto() => "Reset max bone update rate to ";
        public static string ftp() => "Component Limits";
        public static string ftq() => "Max Cloth";
        public static string ftr() => "Cloth components allowed on an avatar";
        public static string fts() => "Reset max cloth to ";
        public static string ftt() => "Max Cloth Vertices";
        public static string ftu() => "Cloth vertices allowed on an avatar";
        public static string ftv() => "Reset max cloth vertices to ";
        public static string ftw() => "Max Cloth Solver Rate";
        public static string ftx() => "Highest cloth solver frequency on an avatar";
        public static string fty() => "Reset max cloth solver rate to ";
        public static string ftz() => "Max Constraints";

        public static string fua() => "Constraints allowed on an avatar";
        public static string fub() => "Reset max constraints to ";
        public static string fuc() => "Max Rigidbodies";
        public static string fud() => "Rigidbodies allowed on an avatar";
        public static string fue() => "Reset max rigidbodies to ";
        public static string fuf() => "Max Transforms";
        public static string fug() => "Transforms allowed on an avatar before its name tag is hidden";
        public static string fuh() => "Reset max transforms to ";
        public static string fui() => "Physics Limits";
        public static string fuj() => "Max IK Iterations";
        public static string fuk() => "IK solver iterations allowed on an avatar";
        public static string ful() => "Reset max IK iterations to ";
        public static string fum() => "Max Lights";
        public static string fun() => "Lights allowed on an avatar";
        public static string fuo() => "Reset max lights to ";
        public static string fup() => "Max Colliders";
        public static string fuq() => "Colliders allowed on an avatar";
        public static string fur() => "Reset max colliders to ";
        public static string fus() => "Max Animators";
        public static string fut() => "Animators allowed on an avatar";
        public static string fuu() => "Reset max animators to ";
        public static string fuv() => "Module 4 Extra ON";
        public static string fuw() => "Module 4 Extra OFF";
        public static string fux() => "Shrinks too tall avatars to the height instead of hiding them";
        public static string fuy() => "Dynamics Limits";
        public static string fuz() => "Preview Size";

        public static string fva() => "Size of the player preview panel";
        public static string fvb() => "Reset preview size to ";
        public static string fvc() => "Ortho Size";
        public static string fvd() => "Orthographic size of the preview camera";
        public static string fve() => "Reset ortho size to ";
        public static string fvf() => "Panel X";
        public static string fvg() => "Horizontal position of the preview panel";
        public static string fvh() => "Reset panel X to ";
        public static string fvi() => "Panel Y";
        public static string fvj() => "Vertical position of the preview panel";
        public static string fvk() => "Reset panel Y to ";
        public static string fvl() => "First Person ON";
        public static string fvm() => "First Person OFF";
        public static string fvn() => "Shows the preview with a perspective camera instead of a top-down one";
        public static string fvo() => "Player Preview";
        public static string fvp() => "Preview Offset X";
        public static string fvq() => "Offset of the preview camera along X";
        public static string fvr() => "Reset preview offset X to ";
        public static string fvs() => "Preview Rotation X";
        public static string fvt() => "Rotation of the preview camera around X in degrees";
        public static string fvu() => "Reset preview rotation X to ";
        public static string fvv() => "Preview Offset Y";
        public static string fvw() => "Offset of the preview camera along Y";
        public static string fvx() => "Reset preview offset Y to ";
        public static string fvy() => "Preview Rotation Y";
        public static string fvz() => "Rotation of the preview camera around Y in degrees";

        public static string fwa() => "Reset preview rotation Y to ";
        public static string fwb() => "Preview Offset Z";
        public static string fwc() => "Offset of the preview camera along Z";
        public static string fwd() => "Reset preview offset Z to ";
        public static string fwe() => "Preview Rotation Z";
        public static string fwf() => "Rotation of the preview camera around Z in degrees";
        public static string fwg() => "Reset preview rotation Z to ";
        public static string fwh() => "Preview Camera";
        public static string fwi() => "Camera Offset X";
        public static string fwj() => "Offset of the adjustable camera along X";
        public static string fwk() => "Reset camera offset X to ";
        public static string fwl() => "Camera Rotation X";
        public static string fwm() => "Rotation of the adjustable camera around X in degrees";
        public static string fwn() => "Reset camera rotation X to ";
        public static string fwo() => "Camera Offset Y";
        public static string fwp() => "Offset of the adjustable camera along Y";
        public static string fwq() => "Reset camera offset Y to ";
        public static string fwr() => "Camera Rotation Y";
        public static string fws() => "Rotation of the adjustable camera around Y in degrees";
        public static string fwt() => "Reset camera rotation Y to ";
        public static string fwu() => "Camera Offset Z";
        public static string fwv() => "Offset of the adjustable camera along Z";
        public static string fww() => "Reset camera offset Z to ";
        public static string fwx() => "Camera Rotation Z";
        public static string fwy() => "Rotation of the adjustable camera around Z in degrees";
        public static string fwz() => "Reset camera rotation Z to ";

        public static string fxa() => "Camera Switcher";
        public static string fxb() => "Max Events";
        public static string fxc() => "Events of one kind a player may send in 5 seconds";
        public static string fxd() => "Reset max events to ";
        public static string fxe() => "Min Event Gap";
        public static string fxf() => "Shortest time in seconds between frequent events";
        public static string fxg() => "Reset min event gap to ";
        public static string fxh() => "Max String Length";
        public static string fxi() => "Longest text parameter an event may carry";
        public static string fxj() => "Reset max string length to ";
        public static string fxk() => "Max Byte Array";
        public static string fxl() => "Longest byte array an event may carry";
        public static string fxm() => "Reset max byte array to ";
        public static string fxn() => "Block Codes ON";
        public static string fxo() => "Block Codes OFF";
        public static string fxp() => "Blocks network events with codes 209 and 210.";
        public static string fxq() => "These codes are used to take over objects.";
        public static string fxr() => "Events from the server are never blocked.";
        public static string fxs() => "Log Blocked ON";
        public static string fxt() => "Log Blocked OFF";
        public static string fxu() => "Writes a log line for every blocked event";
        public static string fxv() => "Max Event Data";
        public static string fxw() => "Largest serialized network event data in bytes";
        public static string fxx() => "Reset max event data to ";
        public static string fxy() => "Event Guard";
        public static string fxz() => "Moderator";

        public static string fya() => "Highlight colour for players ranked Moderator";
        public static string fyb() => "Apply this colour";
        public static string fyc() => "Reset to the default colour";
        public static string fyd() => "Nuisance";
        public static string fye() => "Highlight colour for players ranked Nuisance";
        public static string fyf() => "Visitor";
        public static string fyg() => "Highlight colour for players ranked Visitor";
        public static string fyh() => "New User";
        public static string fyi() => "Highlight colour for players ranked New User";
        public static string fyj() => "User";
        public static string fyk() => "Highlight colour for players ranked User";
        public static string fyl() => "Known User";
        public static string fym() => "Highlight colour for players ranked Known User";
        public static string fyn() => "Trusted User";
        public static string fyo() => "Highlight colour for players ranked Trusted User";
        public static string fyp() => "Veteran User";
        public static string fyq() => "Highlight colour for players ranked Veteran User";
        public static string fyr() => "Legendary User";
        public static string fys() => "Highlight colour for players ranked Legendary User";
        public static string fyt() => "Muted";
        public static string fyu() => "Highlight colour for players ranked Muted";
        public static string fyv() => "Friend";
        public static string fyw() => "Highlight colour for players ranked Friend";
        public static string fyx() => "Blocked";
        public static string fyy() => "Highlight colour for players ranked Blocked";
        public static string fyz() => "More Highlight Colors";

        public static string fza() => "Frame Rate Cap";
        public static string fzb() => "Frame rate used while the frame limit is on";
        public static string fzc() => "Reset frame rate cap to ";
        public static string fzd() => "Name Font Size";
        public static string fze() => "Font size of the added name labels";
        public static string fzf() => "Reset name font size to ";
        public static string fzg() => "Menu Button X";
        public static string fzh() => "Horizontal position of the mod menu button";
        public static string fzi() => "Reset menu button X to ";
        public static string fzj() => "Menu Button Y";
        public static string fzk() => "Vertical position of the mod menu button";
        public static string fzl() => "Reset menu button Y to ";
        public static string fzm() => "Cursor Frame";
        public static string fzn() => "Frame of the animated cursor to show";
        public static string fzo() => "Reset cursor frame to ";
        public static string fzp() => "Cursor Color";
        public static string fzq() => "Colour of the animated cursor";
        public static string fzr() => "Interface";
        public static string fzs() => "Name Tag Range";
        public static string fzt() => "Distance beyond which name tags are hidden by auto culling";
        public static string fzu() => "Reset name tag range to ";
        public static string fzv() => "Nameplate Range";
        public static string fzw() => "Distance beyond which nameplates are hidden";
        public static string fzx() => "Reset nameplate range to ";
        public static string fzy() => "Limiter Min FPS";
        public static string fzz() => "Frame rate below which the performance limiter acts";

        public static string gaa() => "Reset limiter min FPS to ";
        public static string gab() => "Limiter Max FPS";
        public static string gac() => "Frame rate the performance limiter allows at most";
        public static string gad() => "Reset limiter max FPS to ";
        public static string gae() => "Light Intensity";
        public static string gaf() => "Intensity of the head light";
        public static string gag() => "Reset light intensity to ";
        public static string gah() => "Light Range";
        public static string gai() => "Range of the head light";
        public static string gaj() => "Reset light range to ";
        public static string gak() => "Nameplates & Lights";
        public static string gal() => "Mirror Width";
        public static string gam() => "Width of the portable mirror";
        public static string gan() => "Reset mirror width to ";
        public static string gao() => "Mirror Forward";
        public static string gap() => "Distance of the following mirror in front of you";
        public static string gaq() => "Reset mirror forward offset to ";
        public static string gar() => "Mirror Height";
        public static string gas() => "Height of the portable mirror";
        public static string gat() => "Reset mirror height to ";
        public static string gau() => "Mirror Right";
        public static string gav() => "Sideways offset of the following mirror";
        public static string gaw() => "Reset mirror right offset to ";
        public static string gax() => "Mirror Pickup ON";
        public static string gay() => "Mirror Pickup OFF";
        public static string gaz() => "Lets you grab and move the portable mirror";

        public static string gba() => "Mirror Follow ON";
        public static string gbb() => "Mirror Follow OFF";
        public static string gbc() => "Keeps the portable mirror in front of you as you move";
        public static string gbd() => "Mirror Up";
        public static string gbe() => "Vertical offset of the following mirror";
        public static string gbf() => "Reset mirror up offset to ";
        public static string gbg() => "Portable Mirror";
        public static string gbh() => "Far Clip";
        public static string gbi() => "Farthest distance the camera draws";
        public static string gbj() => "Reset far clip to ";
        public static string gbk() => "Near Clip";
        public static string gbl() => "Nearest distance the camera draws";
        public static string gbm() => "Reset near clip to ";
        public static string gbn() => "Field of View";
        public static string gbo() => "Vertical field of view of the camera in degrees";
        public static string gbp() => "Reset field of view to ";
        public static string gbq() => "Aspect";
        public static string gbr() => "Aspect ratio of the camera";
        public static string gbs() => "Reset aspect to ";
        public static string gbt() => "Depth";
        public static string gbu() => "Render order of the camera";
        public static string gbv() => "Reset depth to ";
        public static string gbw() => "Camera Clipping";
        public static string gbx() => "Focal Length";
        public static string gby() => "Focal length of the physical camera in mm";
        public static string gbz() => "Reset focal length to ";

        public static string gca() => "Stereo Convergence";
        public static string gcb() => "Distance at which the eyes converge";
        public static string gcc() => "Reset stereo convergence to ";
        public static string gcd() => "Stereo Separation";
        public static string gce() => "Distance between the eyes";
        public static string gcf() => "Reset stereo separation to ";
        public static string gcg() => "Sensor Width";
        public static string gch() => "Sensor width of the physical camera in mm";
        public static string gci() => "Reset sensor width to ";
        public static string gcj() => "Sensor Height";
        public static string gck() => "Sensor height of the physical camera in mm";
        public static string gcl() => "Reset sensor height to ";
        public static string gcm() => "Lens Shift X";
        public static string gcn() => "Horizontal lens shift of the physical camera";
        public static string gco() => "Reset lens shift X to ";
        public static string gcp() => "Lens Shift Y";
        public static string gcq() => "Vertical lens shift of the physical camera";
        public static string gcr() => "Reset lens shift Y to ";
        public static string gcs() => "Camera Lens";
        public static string gct() => "Gate Fit";
        public static string gcu() => "How the sensor gate fits the screen";
        public static string gcv() => "Reset gate fit to {0}";
        public static string gcw() => "Terrain Detail";
        public static string gcx() => "Scale of terrain detail and tree distances";
        public static string gcy() => "Reset terrain detail to ";
        public static string gcz() => "Physical Camera ON";

        public static string gda() => "Physical Camera OFF";
        public static string gdb() => "Uses the physical camera properties (focal length, sensor, lens shift)";
        public static string gdc() => "HDR ON";
        public static string gdd() => "HDR OFF";
        public static string gde() => "Allows high dynamic range rendering";
        public static string gdf() => "MSAA ON";
        public static string gdg() => "MSAA OFF";
        public static string gdh() => "Allows multisample anti-aliasing";
        public static string gdi() => "Dynamic Resolution ON";
        public static string gdj() => "Dynamic Resolution OFF";
        public static string gdk() => "Allows dynamic resolution scaling";
        public static string gdl() => "Occlusion Culling ON";
        public static string gdm() => "Occlusion Culling OFF";
        public static string gdn() => "Skips drawing objects hidden behind others";
        public static string gdo() => "Spherical Culling ON";
        public static string gdp() => "Spherical Culling OFF";
        public static string gdq() => "Culls layers by spherical distance instead of planes";
        public static string gdr() => "Override Aspect ON";
        public static string gds() => "Override Aspect OFF";
        public static string gdt() => "Uses the aspect slider instead of the screen's aspect";
        public static string gdu() => "Camera Options";

        public static string gpj => "Method_Public_Static_Color_APIUser_";
        public static string gpp() => "<color=#";
        public static string gpq() => "</color>\n";
        public static string gpr() => "Mouse ScrollWheel";

        // Keys with descriptive names (hotkey toggles, avatar limits, URL filter, scene optimizer).
        public static string AltSpeedsInfo() => "Uses the walk and strafe speeds set in the settings";
        public static string AltSpeedsOff() => "Alt Speeds OFF";
        public static string AltSpeedsOn() => "Alt Speeds ON";

        public static string AnimatorCountFormat() => "{0}  animators: {1}";
        public static string AnimatorLabel() => "Animators removed";
        public static string AnimatorLimitPrefix() => "Animator limit on \"";

        public static string AudioCleanupInfo() => "Stops audio that plays on its own when an avatar loads";
        public static string AudioCleanupOff() => "Audio Cleanup OFF";
        public static string AudioCleanupOn() => "Audio Cleanup ON";
        public static string AudioCountFormat() => "{0}  audio sources: {1}";
        public static string AudioLabel() => "Audio removed";
        public static string AudioLimitPrefix() => "Audio limit on \"";
        public static string AudioStoppedPrefix() => "Stopped auto-playing audio on \"";

        public static string AvatarListInfo() => "Hides the game's avatar rows on the avatar page";
        public static string AvatarListOff() => "Hide Avatar Rows OFF";
        public static string AvatarListOn() => "Hide Avatar Rows ON";
        public static string AvatarPanelInfo() => "Shows the mod's favorites row on the avatar page";
        public static string AvatarPanelOff() => "Favorites Row OFF";
        public static string AvatarPanelOn() => "Favorites Row ON";

        public static string LimitSelfInfo() => "Applies the avatar limits to your own avatar too";
        public static string LimitSelfOff() => "Limit Self OFF";
        public static string LimitSelfOn() => "Limit Self ON";
        public static string LimitOthersInfo() => "Applies the avatar limits to other players (friends are exempt)";
        public static string LimitOthersOff() => "Limit Others OFF";
        public static string LimitOthersOn() => "Limit Others ON";

        public static string BlockedUrlMessage() => "Blocked URL: ";

        public static string BoneStatFormat() => "{0}  bones: {1}";

        public static string BottomLabelInfo() => "Shows the clock in the quick menu";
        public static string BottomLabelOff() => "Menu Clock OFF";
        public static string BottomLabelOn() => "Menu Clock ON";

        public static string CalibrationInfo() => "Saves and reapplies tracker calibration per avatar";
        public static string CalibrationOff() => "Save Calibration OFF";
        public static string CalibrationOn() => "Save Calibration ON";

        public static string CameraAdjustInfo() => "Switches to the adjustable camera; scroll or arrow keys move it";
        public static string CameraAdjustOff() => "Adjust Camera OFF";
        public static string CameraAdjustOn() => "Adjust Camera ON";
        public static string CameraEffectsInfo() => "Turns the camera zoom effects on or off";
        public static string CameraEffectsOff() => "Camera Effects OFF";
        public static string CameraEffectsOn() => "Camera Effects ON";
        public static string CameraFollowInfo() => "Places the menu in front of the camera when it opens";
        public static string CameraFollowOff() => "Menu Follow OFF";
        public static string CameraFollowOn() => "Menu Follow ON";
        public static string CameraTweaksInfo() => "Applies the camera settings instead of the game's defaults";
        public static string CameraTweaksOff() => "Camera Tweaks OFF";
        public static string CameraTweaksOn() => "Camera Tweaks ON";

        public static string HideVideoPlayersInfo() => "Hides the video players of the current world";
        public static string HideVideoPlayersOff() => "Hide Video Players OFF";
        public static string HideVideoPlayersOn() => "Hide Video Players ON";
        public static string HideStationsInfo() => "Hides the stations (seats) of the current world";
        public static string HideStationsOff() => "Hide Stations OFF";
        public static string HideStationsOn() => "Hide Stations ON";
        public static string HideUdonObjectsInfo() => "Hides the Udon objects of the current world";
        public static string HideUdonObjectsOff() => "Hide Udon Objects OFF";
        public static string HideUdonObjectsOn() => "Hide Udon Objects ON";
        public static string HidePedestalsInfo() => "Hides the avatar pedestals of the current world";
        public static string HidePedestalsOff() => "Hide Pedestals OFF";
        public static string HidePedestalsOn() => "Hide Pedestals ON";
        public static string HidePickupsInfo() => "Hides the pickups of the current world";
        public static string HidePickupsOff() => "Hide Pickups OFF";
        public static string HidePickupsOn() => "Hide Pickups ON";

        public static string ClothCountFormat() => "{0}  cloth components: {1}";
        public static string ClothLabel() => "Cloth removed";
        public static string ClothLimitPrefix() => "Cloth limit on \"";
        public static string ClothVertexFormat() => "{0}  cloth vertices: {1}";

        public static string ColliderCountFormat() => "{0}  colliders: {1}";
        public static string ColliderLabel() => "Colliders removed";
        public static string ColliderLimitPrefix() => "Collider limit on \"";

        public static string ConstraintCountFormat() => "{0}  constraints: {1}";
        public static string ConstraintLabel() => "Constraints removed";
        public static string ConstraintLimitPrefix() => "Constraint limit on \"";

        public static string CursorAnimationInfo() => "Animates and tints the cursor";
        public static string CursorAnimationOff() => "Cursor Animation OFF";
        public static string CursorAnimationOn() => "Cursor Animation ON";

        public static string DirectorySeparator() => Path.DirectorySeparatorChar.ToString();

        public static string DistanceCullingInfo() => "Hides name tags of players beyond the name tag range";
        public static string DistanceCullingOff() => "Name Tag Culling OFF";
        public static string DistanceCullingOn() => "Name Tag Culling ON";
        public static string DistanceHideInfo() => "Hides nameplates of players beyond the nameplate range";
        public static string DistanceHideOff() => "Nameplate Culling OFF";
        public static string DistanceHideOn() => "Nameplate Culling ON";

        public static string DynamicBoneLabel() => "Dynamic bones removed";
        public static string DynamicBoneLimitPrefix() => "Dynamic bone limit on \"";
        public static string DynamicLimitInfo() => "Adjusts the limits to the current frame rate";
        public static string DynamicLimitOff() => "Dynamic Limit OFF";
        public static string DynamicLimitOn() => "Dynamic Limit ON";

        public static string EffectModeOneInfo() => "Zooms the view in (turns mode 2 off)";
        public static string EffectModeOneOff() => "Effect Mode 1 OFF";
        public static string EffectModeOneOn() => "Effect Mode 1 ON";
        public static string EffectModeTwoInfo() => "Zooms the view out (turns mode 1 off)";
        public static string EffectModeTwoOff() => "Effect Mode 2 OFF";
        public static string EffectModeTwoOn() => "Effect Mode 2 ON";

        public static string EventGuardInfo() => "Drops harmful or flooding events from other players";
        public static string EventGuardOff() => "Event Guard OFF";
        public static string EventGuardOn() => "Event Guard ON";

        public static string ExcludedAudioName() => "voice";

        public static string ExtraEffectInfo() => "Eases into the zoom a degree per frame";
        public static string ExtraEffectOff() => "Extra Effect OFF";
        public static string ExtraEffectOn() => "Extra Effect ON";

        public static string FallbackShaderName() => "Standard";

        public static string FileUrlScheme() => "file://";
        public static string FileUrlSuffix() => "/UserData/";

        public static string FontScaleInfo() => "Shows the added name labels, sized by the name font size";
        public static string FontScaleOff() => "Name Labels OFF";
        public static string FontScaleOn() => "Name Labels ON";

        public static string FpsOptimizerInteractables() => "interactables";
        public static string FpsOptimizerPedestals() => "avatar pedestals";
        public static string FpsOptimizerPickups() => "pickups";
        public static string FpsOptimizerStations() => "stations";
        public static string FpsOptimizerTriggers() => "triggers";
        public static string FpsOptimizerUdon() => "Udon behaviours";
        public static string FpsOptimizerVideo() => "video players";

        public static string FrameLimitInfo() => "Caps the frame rate at the value set in the settings";
        public static string FrameLimitOff() => "Frame Limit OFF";
        public static string FrameLimitOn() => "Frame Limit ON";

        public static string MasterLabelsInfo() => "Shows which player is the instance master on the nameplates";
        public static string MasterLabelsOff() => "Master Label OFF";
        public static string MasterLabelsOn() => "Master Label ON";

        public static string RejoinHereInfo() => "ON rejoins this instance where you stand; OFF quits and restarts here";
        public static string RejoinHereNote() => "Your position and rotation are saved first.";
        public static string RejoinHereOff() => "Rejoin Here OFF";
        public static string RejoinHereOn() => "Rejoin Here ON";

        public static string HideOwnTagInfo() => "Hides your own name tag and leaves your avatar unlimited";
        public static string HideOwnTagOff() => "Hide Own Tag OFF";
        public static string HideOwnTagOn() => "Hide Own Tag ON";
        public static string HideUiInfo() => "Hides everything the mod draws";
        public static string HideUiOff() => "Hide Mod UI OFF";
        public static string HideUiOn() => "Hide Mod UI ON";

        public static string HighlightPulseInfo() => "Pulses the player highlight colour over time";
        public static string HighlightPulseOff() => "Highlight Pulse OFF";
        public static string HighlightPulseOn() => "Highlight Pulse ON";

        public static string HotkeyMenuInfo() => "On/off switches, most with a hotkey";
        public static string HotkeyMenuTitle() => "Toggles";

        public static string JoinLoggingInfo() => "Logs the players who join and saves them to a file";
        public static string JoinLoggingOff() => "Join Log OFF";
        public static string JoinLoggingOn() => "Join Log ON";
        public static string JoinRecordInfo() => "Records every world you enter in the world history file";
        public static string JoinRecordOff() => "World History OFF";
        public static string JoinRecordOn() => "World History ON";
        public static string JoinTextInfo() => "Shows a line on the HUD when a player joins";
        public static string JoinTextOff() => "Join Text OFF";
        public static string JoinTextOn() => "Join Text ON";

        public static string KeyHintsInfo() => "Lists each entry's hotkey in its tooltip";
        public static string KeyHintsOff() => "Key Hints OFF";
        public static string KeyHintsOn() => "Key Hints ON";

        public static string LeaveTextInfo() => "Shows a line on the HUD when a player leaves";
        public static string LeaveTextOff() => "Leave Text OFF";
        public static string LeaveTextOn() => "Leave Text ON";

        public static string LightBoostInfo() => "Adds a spot light to your avatar's head";
        public static string LightBoostOff() => "Head Light OFF";
        public static string LightBoostOn() => "Head Light ON";
        public static string LightCountFormat() => "{0}  lights: {1}";
        public static string LightLabel() => "Lights removed";
        public static string LightLimitPrefix() => "Light limit on \"";
        public static string LightStatFormat() => "{0}  lights: {1}";

        public static string LimiterReadyInfo() => "Lets the performance limiter act";
        public static string LimiterReadyOff() => "Limiter Ready OFF";
        public static string LimiterReadyOn() => "Limiter Ready ON";

        public static string LocalFolderSuffix() => Path.DirectorySeparatorChar + "UserData" + Path.DirectorySeparatorChar;

        public static string LogOverlayInfo() => "Shows the latest log lines on the HUD";
        public static string LogOverlayOff() => "Log Overlay OFF";
        public static string LogOverlayOn() => "Log Overlay ON";

        public static string MaterialCountFormat() => "{0}  materials: {1}";
        public static string MaterialLabel() => "Material colours reset";
        public static string MaterialLimitPrefix() => "Material limit on \"";
        public static string MaterialStatFormat() => "{0}  materials: {1}";

        public static string MeshCountFormat() => "{0}  meshes: {1}";
        public static string MeshLabel() => "Meshes removed";
        public static string MeshLimitPrefix() => "Mesh limit on \"";
        public static string MeshParticleCountFormat() => "{0}  mesh particles: {1}";
        public static string MeshStatFormat() => "{0}  meshes: {1}";

        public static string MirrorsInfo() => "Turns the portable mirror on or off";
        public static string MirrorsOff() => "Portable Mirror OFF";
        public static string MirrorsOn() => "Portable Mirror ON";

        public static string ModuleEightInfo() => "Holds back objects players spawn; switching off removes them";
        public static string ModuleEightOff() => "Module 8 OFF";
        public static string ModuleEightOn() => "Module 8 ON";
        public static string ModuleFourInfo() => "Hides other players' avatars taller than the module 4 height";
        public static string ModuleFourNote() => "Its height is set on the component limits page.";
        public static string ModuleFourOff() => "Module 4 OFF";
        public static string ModuleFourOn() => "Module 4 ON";

        public static string NameLabelPrefix() => "- ";
        public static string NameSuffix() => "\"";

        public static string NameplateOverlayInfo() => "Draws nameplates on top of everything else";
        public static string NameplateOverlayOff() => "Nameplate Overlay OFF";
        public static string NameplateOverlayOn() => "Nameplate Overlay ON";

        public static string NameplatesInfo() => "Turns the mod's nameplate labels on or off";
        public static string NameplatesOff() => "Nameplates OFF";
        public static string NameplatesOn() => "Nameplates ON";

        public static string ObjectDisabledNotification() => "Hid {0} {1}";
        public static string ObjectEnabledNotification() => "Restored {0} {1}";

        public static string ParticleCountFormat() => "{0}  particles: {1}";
        public static string ParticleLabel() => "Particles removed";
        public static string ParticleLimitPrefix() => "Particle limit on \"";
        public static string ParticleSystem() => "ParticleSystemRenderer";
        public static string ParticleSystemCountFormat() => "{0}  particle systems: {1}";

        public static string PatchOneInfo() => "Keeps other players' newly loaded avatars hidden";
        public static string PatchOneNote() => "Takes effect the next time the patched code runs.";
        public static string PatchOneOff() => "Patch 1 OFF";
        public static string PatchOneOn() => "Patch 1 ON";
        public static string PatchTwoInfo() => "Stops objects spawned over the network from being created";
        public static string PatchTwoNote() => "Takes effect the next time the patched code runs.";
        public static string PatchTwoOff() => "Patch 2 OFF";
        public static string PatchTwoOn() => "Patch 2 ON";

        public static string PerformanceLimitInfo() => "Limits avatars while the frame rate is low";
        public static string PerformanceLimitOff() => "Perf Limit OFF";
        public static string PerformanceLimitOn() => "Perf Limit ON";

        public static string PickupProtectionInfo() => "Restores pickups that others move or steal";
        public static string PickupProtectionOff() => "Protect Pickups OFF";
        public static string PickupProtectionOn() => "Protect Pickups ON";

        public static string PingTextInfo() => "Shows each player's FPS and ping on the nameplate";
        public static string PingTextOff() => "Ping Text OFF";
        public static string PingTextOn() => "Ping Text ON";

        public static string PlayerOverlayInfo() => "Shows a panel with every player in the room";
        public static string PlayerOverlayOff() => "Player Overlay OFF";
        public static string PlayerOverlayOn() => "Player Overlay ON";

        public static string PolygonCountFormat() => "{0}  polygons: {1}";
        public static string PolygonLabel() => "Too many polygons";
        public static string PolygonLimitPrefix() => "Polygon limit on \"";

        public static string PreviewInfo() => "Shows a live camera view of players in the quick menu";
        public static string PreviewOff() => "Player Preview OFF";
        public static string PreviewOn() => "Player Preview ON";

        public static string RendererGroup0Info() => "Shows or hides world renderer group 0";
        public static string RendererGroup0Off() => "Renderers 0 OFF";
        public static string RendererGroup0On() => "Renderers 0 ON";
        public static string RendererGroup1Info() => "Shows or hides world renderer group 1";
        public static string RendererGroup1Off() => "Renderers 1 OFF";
        public static string RendererGroup1On() => "Renderers 1 ON";
        public static string RendererGroup2Info() => "Shows or hides world renderer group 2";
        public static string RendererGroup2Off() => "Renderers 2 OFF";
        public static string RendererGroup2On() => "Renderers 2 ON";
        public static string RendererGroup3Info() => "Shows or hides world renderer group 3";
        public static string RendererGroup3Off() => "Renderers 3 OFF";
        public static string RendererGroup3On() => "Renderers 3 ON";
        public static string RendererGroup4Info() => "Shows or hides world renderer group 4";
        public static string RendererGroup4Off() => "Renderers 4 OFF";
        public static string RendererGroup4On() => "Renderers 4 ON";
        public static string RendererGroup5Info() => "Shows or hides world renderer group 5";
        public static string RendererGroup5Off() => "Renderers 5 OFF";
        public static string RendererGroup5On() => "Renderers 5 ON";
        public static string RendererGroup6Info() => "Shows or hides world renderer group 6";
        public static string RendererGroup6Off() => "Renderers 6 OFF";
        public static string RendererGroup6On() => "Renderers 6 ON";

        public static string RenderersInfo() => "Shows or hides the world renderers the mod has gathered";
        public static string RenderersOff() => "World Renderers OFF";
        public static string RenderersOn() => "World Renderers ON";

        public static string RigidbodyCountFormat() => "{0}  rigidbodies: {1}";
        public static string RigidbodyLabel() => "Rigidbodies removed";
        public static string RigidbodyLimitPrefix() => "Rigidbody limit on \"";

        public static string ShaderBlacklistDefault() => "Hidden/Crash" + Environment.NewLine + "Custom/Crasher" + Environment.NewLine;
        public static string ShaderBlacklistFile() => Path.Combine("UserData", "App", "ShaderBlacklist.txt");
        public static string ShaderLabel() => "Shaders replaced";
        public static string ShaderLimitPrefix() => "Shader limit on \"";
        public static string ShaderNamePrefix() => "  \"";
        public static string ShaderOthersInfo() => "Replaces shaders on other players' avatars";
        public static string ShaderOthersOff() => "Shaders Others OFF";
        public static string ShaderOthersOn() => "Shaders Others ON";
        public static string ShaderSelfInfo() => "Replaces shaders on your own avatar";
        public static string ShaderSelfOff() => "Shaders Self OFF";
        public static string ShaderSelfOn() => "Shaders Self ON";

        public static string ShutdownGuardInfo() => "Keeps your place when the game closes, so the next start returns there";
        public static string ShutdownGuardOff() => "Shutdown Guard OFF";
        public static string ShutdownGuardOn() => "Shutdown Guard ON";

        public static string TopLabelInfo() => "Shows the clock above the HUD";
        public static string TopLabelOff() => "Top Clock OFF";
        public static string TopLabelOn() => "Top Clock ON";

        public static string TransformCountFormat() => "{0}  transforms: {1}";
        public static string TransformLabel() => "Too many transforms";
        public static string TransformLimitPrefix() => "Transform limit on \"";

        public static string TrustFilterInfo() => "Applies the trust rank filter to other players";
        public static string TrustFilterOff() => "Trust Filter OFF";
        public static string TrustFilterOn() => "Trust Filter ON";

        public static string TrustedUrlPrefix1() => "https://api.vrchat.cloud/";
        public static string TrustedUrlPrefix2() => "https://files.vrchat.cloud/";
        public static string TrustedUrlPrefix3() => "https://assets.vrchat.com/";
        public static string TrustedUrlPrefix4() => "https://vrchat.com/";
        public static string TrustedUrlPrefix5() => "https://www.youtube.com/";
        public static string TrustedUrlPrefix6() => "https://youtu.be/";
        public static string TrustedUrlPrefix7() => "https://i.imgur.com/";

        public static string UrlFilterInfo() => "Only lets content load from trusted addresses";
        public static string UrlFilterOff() => "URL Filter OFF";
        public static string UrlFilterOn() => "URL Filter ON";
        public static string UrlSeparator() => "/";
        public static string UrlWhitelistConfigKey() => "urlWhitelist";

        // Helper texts.
        public static string Helpers_lq_cho => "PortableMirror";
        public static string Helpers_lu_LowIsBiggerThanHigh => "The low bound is bigger than the high bound";
        public static string Helpers_lu_x2 => "x2";

        // Pickup protection, shader swap, modules 4 and 8 and the loader patches.
        public static string PickupsRestoredNotification() => "Put back {0} pickups";
        public static string ShaderSwapPrefix() => "Swapped shaders on \"";
        public static string ShaderRestorePrefix() => "Gave back shaders on \"";
        public static string ModuleFourHidPrefix() => "Module 4 hid \"";
        public static string ModuleFourShrankPrefix() => "Module 4 shrank \"";
        public static string ModuleFourHeightFormat() => "{0}  head height: {1:0.0} m, level {2:0.0} m";
        public static string ModuleFourRestored() => "Module 4 put back {0} avatar(s)";
        public static string ModuleEightHeldPrefix() => "Module 8 hid spawned object ";
        public static string ModuleEightRemoved() => "Module 8 removed {0} spawned object(s)";
        public static string PatchOneHeldPrefix() => "Patch 1 kept the avatar hidden: \"";
        public static string PatchTwoRefusedPrefix() => "Patch 2 refused a spawned object: ";

        // World tools, player actions, stored data, moderation, help, profiles and the return to a
        // saved place.
        public static string WorldToolsTitle() => "World Tools";
        public static string WorldToolsInfo() => "Mirror quality for the world's mirrors and a seat station";
        public static string MirrorsCustomLabel() => "Mirrors Custom";
        public static string MirrorsCustomInfo() => "Every mirror of the world reflects players and the usual layers only";
        public static string MirrorsMaxLabel() => "Mirrors Max";
        public static string MirrorsMaxInfo() => "Every mirror of the world reflects all layers at full resolution";
        public static string MirrorsOriginalLabel() => "Mirrors Original";
        public static string MirrorsOriginalInfo() => "Puts every mirror of the world back as the world made it";
        public static string MirrorsPresetDone() => "{0} for {1} mirror(s)";
        public static string SpawnStationLabel() => "Spawn Station";
        public static string SpawnStationInfo() => "Places a seat station where you stand";
        public static string StationSpawned() => "Seat station placed at {0}";

        public static string PlayerActionsTitle() => "Player Actions";
        public static string PlayerActionsInfo() => "Actions on the player selected in the quick menu";
        public static string FavoriteAvatarLabel() => "Favorite Avatar";
        public static string FavoriteAvatarInfo() => "Adds the selected player's avatar to the top of the mod favorites";
        public static string ReloadAvatarLabel() => "Reload Avatar";
        public static string ReloadAvatarInfo() => "Loads the selected player's avatar again";
        public static string BlockPlayerLabel() => "Block Player";
        public static string BlockPlayerInfo() => "Blocks the selected player";
        public static string UnblockPlayerLabel() => "Unblock Player";
        public static string UnblockPlayerInfo() => "Unblocks the selected player";
        public static string MutePlayerLabel() => "Mute Player";
        public static string MutePlayerInfo() => "Mutes the selected player, or unmutes them";
        public static string UserPageLabel() => "User Page";
        public static string UserPageInfo() => "Opens the selected player's page on the website";
        public static string AddFriendLabel() => "Add Local Friend";
        public static string AddFriendInfo() => "Adds the selected player to the local friends, who are exempt from avatar limits";
        public static string RemoveFriendLabel() => "Remove Local Friend";
        public static string RemoveFriendInfo() => "Removes the selected player from the local friends";
        public static string NoPlayerSelected() => "Select a player in the quick menu first.";
        public static string AlreadyBlocked() => "That user is already blocked.";
        public static string NotBlocked() => "That user is not blocked.";

        public static string ModerationTitle() => "Moderation";
        public static string ModerationInfo() => "Block, unblock or mute a user by the id you type";
        public static string BlockByIdLabel() => "Block by ID";
        public static string BlockByIdInfo() => "Blocks the user whose id you type";
        public static string UnblockByIdLabel() => "Unblock by ID";
        public static string UnblockByIdInfo() => "Unblocks the user whose id you type";
        public static string MuteByIdLabel() => "Mute by ID";
        public static string MuteByIdInfo() => "Mutes or unmutes the user whose id you type";
        public static string UserIdPrefix() => "usr_";
        public static string UserIdPlaceholder() => "usr_00000000-0000-0000-0000-000000000000";
        public static string UserIdRejected() => "That is not a user id (usr_ followed by a GUID).";

        public static string StoredDataTitle() => "Stored Data";
        public static string StoredDataInfo() => "Clears the logs and lists the mod keeps";
        public static string ClearJoinLogLabel() => "Clear Join Log";
        public static string ClearJoinLogInfo() => "Empties the log of players who joined";
        public static string ClearWorldLogLabel() => "Clear World Log";
        public static string ClearWorldLogInfo() => "Empties the log of visited worlds";
        public static string ClearCalibrationsLabel() => "Clear Calibrations";
        public static string ClearCalibrationsInfo() => "Forgets every saved tracker calibration";
        public static string ClearSearchLabel() => "Clear Search Results";
        public static string ClearSearchInfo() => "Forgets the avatars seen for the avatar search";
        public static string ClearFriendsLabel() => "Clear Local Friends";
        public static string ClearFriendsInfo() => "Empties the local friend list";
        public static string DataCleared() => "Done: ";

        public static string HelpTitle() => "Help";
        public static string HelpInfo() => "What the switches and hotkeys do";
        public static string HelpSwitchesLabel() => "Switches";
        public static string HelpSwitchesInfo() => "Lists every switch of the Toggles page and what it does";
        public static string HelpHotkeysLabel() => "Hotkeys";
        public static string HelpHotkeysInfo() => "How the hotkeys work";
        public static string HelpHotkeysText() => "Hold B together with an entry's keys for about a second to press it or flip it; each entry lists its keys after its info (Keys: B + ...). B + LeftControl + Delete saves and rejoins, B + LeftControl + Insert saves everything.";
        public static string HelpMenuLabel() => "Menu";
        public static string HelpMenuInfo() => "What each part of the menu holds";
        public static string HelpSeparator() => ": ";
        public static string HelpSwitchSuffix() => " ON";

        public static string ProfilesTitle() => "Profiles";
        public static string ProfilesInfo() => "Settings profiles: make one, switch to another, delete one";
        public static string NewProfileLabel() => "New Profile";
        public static string NewProfileInfo() => "Makes a new profile with the active profile's settings";
        public static string DeleteProfileLabel() => "Delete Profile";
        public static string DeleteProfileInfo() => "Deletes the active profile and switches to the first other one";
        public static string LastProfileText() => "The last profile cannot be deleted.";
        public static string ProfileLabel() => "Profile {0}";
        public static string ProfileActiveLabel() => "Profile {0} (active)";
        public static string ProfileSwitchInfo() => "Puts this profile's settings in force";
        public static string ProfileSwitched() => "Active settings profile: ";

        public static string ResumingTarget() => "Going back to ";
        public static string PutBackAt() => "Put back at ";

        public static string AuthorAvatarsTitle() => "Avatars by {0} ({1})";
    }
}
