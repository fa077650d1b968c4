/*
 * Colours player highlights and name tags from a coroutine that Setup starts and that ticks about
 * every 0.1 seconds of game time. Each tick computes one colour, either a hue cycling with
 * Time.time while pulsing is on or a fixed blue, and writes it to the highlight material and to
 * each nameplate entry's name label and avatar material. Header and sub labels get a per-player
 * colour that GetPlayerColor obtains by reflection over VRCPlayer methods. Begin fills BaseColors
 * per trust rank and seeds ColorOverrides from it; TryGetUserColor reads an override first and
 * falls back to the base colour.
 */
using App.Core;
using Localization;
using MelonLoader;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using VRC.Core;

namespace App.Ui
{
    public class PlayerHighlights : ModuleBase
    {
        /// <summary>
        /// Starts null; filled on first read of CachedMethods and later narrowed by
        /// GetPlayerColor.
        /// </summary>
        private static List<MethodInfo> cachedMethods;

        public override string ModuleName()
        {
            return Strings.fcy;
        }

        public override string ModuleId()
        {
            return Strings.fcz;
        }

        /// <summary>
        /// Time.time at which the next pulse may start; 0 lets the first loop iteration fire at
        /// once.
        /// </summary>
        private static float nextTick = 0f;

        public static Dictionary<SharedEnums.TrustRank, Color> BaseColors = new Dictionary<SharedEnums.TrustRank, Color>();

        public static Dictionary<SharedEnums.TrustRank, Color?> ColorOverrides = new Dictionary<SharedEnums.TrustRank, Color?>();

        public static bool PulseEnabled = true;

        public static float PulseSpeed = 0.25f;

        public static float PulseOffset = 0f;

        /// <summary>
        /// Collects VRCPlayer's public methods whose names start with Strings.gpj; if that throws,
        /// the cache stays null and the lookup is retried on the next read.
        /// </summary>
        internal static List<MethodInfo> CachedMethods
        {
            get
            {
                if (cachedMethods == null)
                {
                    try
                    {
                        cachedMethods = (from method in typeof(VRCPlayer).GetMethods()
                                         where method.Name.StartsWith(Strings.gpj)
                                         select method).ToList();
                    }
                    catch (Exception ex)
                    {
                        if (SettingsManager.IsMigrated)
                        {
                            MelonLogger.Error(ex.Message + Environment.NewLine + ex.StackTrace);
                        }
                    }
                }

                return cachedMethods;
            }
            private set
            {
                cachedMethods = value;
            }
        }

        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so Begin may run only once; six ranks take
        /// colours from VRCPlayer static fields through ColorUtil.CopyColor, and the rest use fixed
        /// colours.
        /// </summary>
        public override void Begin()
        {
            BaseColors.Add(SharedEnums.TrustRank.Visitor, ColorUtil.CopyColor(VRCPlayer.field_Internal_Static_Color_1));
            BaseColors.Add(SharedEnums.TrustRank.NewUser, ColorUtil.CopyColor(VRCPlayer.field_Internal_Static_Color_2));
            BaseColors.Add(SharedEnums.TrustRank.User, ColorUtil.CopyColor(VRCPlayer.field_Internal_Static_Color_3));
            BaseColors.Add(SharedEnums.TrustRank.Known, ColorUtil.CopyColor(VRCPlayer.field_Internal_Static_Color_4));
            BaseColors.Add(SharedEnums.TrustRank.Trusted, ColorUtil.CopyColor(VRCPlayer.field_Internal_Static_Color_5));
            BaseColors.Add(SharedEnums.TrustRank.Veteran, ColorUtil.CopyColor(VRCPlayer.field_Internal_Static_Color_6));
            BaseColors.Add(SharedEnums.TrustRank.Legendary, new Color(0.82f, 1f, 0.51f));
            BaseColors.Add(SharedEnums.TrustRank.Moderator, Color.magenta);
            BaseColors.Add(SharedEnums.TrustRank.Muted, Color.grey);
            BaseColors.Add(SharedEnums.TrustRank.Blocked, Color.black);
            BaseColors.Add(SharedEnums.TrustRank.Friend, new Color(1f, 0.64f, 0f));
            BaseColors.Add(SharedEnums.TrustRank.Nuisance, Color.red);
            // Existing overrides are kept; only ranks with no override entry, or one without a
            // value, are seeded from their base colour.
            using (Dictionary<SharedEnums.TrustRank, Color>.Enumerator enumerator = BaseColors.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    KeyValuePair<SharedEnums.TrustRank, Color> keyValuePair = enumerator.Current;
                    if (!ColorOverrides.ContainsKey(keyValuePair.Key))
                    {
                        ColorOverrides.Add(keyValuePair.Key, new Color?(ColorUtil.DeepCopy<Color>(keyValuePair.Value)));
                    }
                    else if (!ColorOverrides[keyValuePair.Key].HasValue)
                    {
                        ColorOverrides[keyValuePair.Key] = new Color?(ColorUtil.DeepCopy<Color>(keyValuePair.Value));
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the override of every rank in BaseColors with a value built from its base
        /// colour, dropping user customisations.
        /// </summary>
        public static void RefreshColors()
        {
            if (BaseColors == null || ColorOverrides == null)
            {
                return;
            }

            foreach (KeyValuePair<SharedEnums.TrustRank, Color> keyValuePair in BaseColors)
            {
                if (ColorOverrides.ContainsKey(keyValuePair.Key))
                {
                    ColorOverrides.Remove(keyValuePair.Key);
                }

                ColorOverrides.Add(keyValuePair.Key, new Color?(ColorUtil.DeepCopy<Color>(keyValuePair.Value)));
            }
        }

        public override void Setup()
        {
            MelonCoroutines.Start(RunHighlightLoop());
        }

        /// <summary>
        /// After starting a pulse, the loop runs once more and then yields, so at most one pulse
        /// starts per frame; with nextTick 5.0 and Time.time 5.03, nextTick becomes 5.13 and the
        /// next pulse waits until then.
        /// </summary>
        public static IEnumerator RunHighlightLoop()
        {
            while (true)
            {
                if (Time.time >= nextTick)
                {
                    nextTick = Time.time + 0.1f;
                    MelonCoroutines.Start(RunColorPulse());
                }
                else
                {
                    yield return null;
                }
            }
        }

        public static IEnumerator RunColorPulse()
        {
            // The whole update happens on the first step of this coroutine; it then ends.
            try
            {
                // The hue is (sin(Time.time * PulseSpeed) + 1) / 2, which stays in 0..1; with
                // PulseSpeed 0.25, Time.time 0 gives 0.5, Time.time 6.28 gives about 1, and a full
                // cycle takes about 25 seconds. The other two components are 1; the fixed blue is
                // used while pulsing is off or NameplateManager.uiHidden is set.
                Color color = PulseEnabled && !NameplateManager.uiHidden ? HsvaColor.ToRgbColor(new HsvaColor((Mathf.Sin(Time.time * PulseSpeed) + 1f) / 2f, 1f, 1f)) : new Color(0f, 0.573f, 1f, 1f);
                SetHighlightColor(color);
                UpdateNameplateColors(color);
            }
            catch (Exception ex)
            {
                if (SettingsManager.IsMigrated)
                {
                    MelonLogger.Error(ex.Message + Environment.NewLine + ex.StackTrace);
                }
            }

            yield break;
        }

        private static void SetHighlightColor(Color color)
        {
            // The highlight object is fetched twice; the first call only guards against a missing
            // object or material.
            if (HighlightsFX.Method_Public_Static_get_HighlightsFX_0()?.field_Protected_Material_0 != null)
            {
                HighlightsFX.Method_Public_Static_get_HighlightsFX_0().field_Protected_Material_0.SetColor(Strings.fda, color);
            }
        }

        private static void UpdateNameplateColors(Color color)
        {
            // Each entry has its own try block, so one failing nameplate does not stop the rest
            // from being coloured.
            using (IEnumerator<KeyValuePair<string, NameplateManager.NameplateEntry>> enumerator = NameplateManager.playerEntries.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    KeyValuePair<string, NameplateManager.NameplateEntry> keyValuePair = enumerator.Current;
                    try
                    {
                        if (keyValuePair.Value?.NameLabel != null)
                        {
                            // The name label follows the pulse colour only while
                            // NameplateManager.fontScaleEnabled is set; otherwise it is forced to
                            // white every tick.
                            if (NameplateManager.fontScaleEnabled)
                            {
                                keyValuePair.Value.NameLabel.color = ColorUtil.CopyColor(color);
                            }
                            else
                            {
                                keyValuePair.Value.NameLabel.color = Color.white;
                            }
                        }

                        if (keyValuePair.Value.AvatarMaterial != null)
                        {
                            // With pulsing off, the avatar material gets the entry's own
                            // AvatarColor instead of the shared colour.
                            if (PulseEnabled)
                            {
                                keyValuePair.Value.AvatarMaterial?.SetColor(Strings.fdb, ColorUtil.CopyColor(color));
                            }
                            else
                            {
                                keyValuePair.Value.AvatarMaterial?.SetColor(Strings.fdb, ColorUtil.CopyColor(keyValuePair.Value.AvatarColor));
                            }
                        }

                        // Header and sub labels use the per-player colour, which is looked up by
                        // reflection for every entry on every tick.
                        Color playerColor = GetPlayerColor(keyValuePair.Value.Player);
                        if (keyValuePair.Value?.HeaderLabel != null)
                        {
                            keyValuePair.Value.HeaderLabel.color = ColorUtil.CopyColor(playerColor);
                        }

                        if (keyValuePair.Value?.SubLabel != null)
                        {
                            keyValuePair.Value.SubLabel.color = ColorUtil.CopyColor(playerColor);
                        }
                    }
                    catch (Exception ex)
                    {
                        if (SettingsManager.IsMigrated)
                        {
                            MelonLogger.Error(ex.Message + Environment.NewLine + ex.StackTrace);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true and leaves color untouched when the trust filter is off, the UI is hidden
        /// or the user has no id; returns false only after writing the rank's colour.
        /// </summary>
        public static bool TryGetUserColor(APIUser user, ref Color color)
        {
            if (!PlayerCommands.IsTrustFilterEnabled || NameplateManager.uiHidden)
            {
                return true;
            }

            if (user?.id == null)
            {
                return true;
            }

            SharedEnums.TrustRank key = PlayerCommands.GetTrustRank(user, false);
            // Reading the dictionaries throws if the rank has no BaseColors entry; a null override
            // falls back to the base colour.
            color = ColorUtil.CopyColor(ColorOverrides[key] ?? BaseColors[key]);
            return false;
        }

        public static Color GetPlayerColor(VRC.Player player)
        {
            try
            {
                // Passes the cached methods, the static VRCPlayer instance and the player's
                // APIUser to ColorUtil.InvokeFirstWorking; a non-null tuple carries a method and
                // its result.
                Tuple<MethodInfo, object> tuple = ColorUtil.InvokeFirstWorking(CachedMethods, VRCPlayer.field_Internal_Static_VRCPlayer_0, new object[]
                {
                    player.Method_Internal_get_APIUser_0()
                });
                if (tuple != null)
                {
                    // Narrows the cache to the method that produced the tuple, so later calls pass
                    // a one-element list.
                    CachedMethods = new List<MethodInfo>
                    {
                        tuple.Item1
                    };
                    return (Color)tuple.Item2;
                }
            }
            catch (Exception ex)
            {
                if (SettingsManager.IsMigrated)
                {
                    MelonLogger.Error(ex.Message + Environment.NewLine + ex.StackTrace);
                }
            }

            // White is returned when no tuple comes back or the lookup throws, including when
            // player is null.
            return Color.white;
        }
    }
}
