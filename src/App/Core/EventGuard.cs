/*
 * Screens incoming game events and Photon network events from other players, and returns false for
 * any that should be dropped. ShouldAllowVrcEvent checks one fixed event type, the parameter sizes
 * and the parameter object's position, then applies a per-sender rate check.
 * ShouldAllowPhotonEvent checks a pair of codes, the serialized payload size and a per-code rate.
 * Events that reach the rate check are recorded in static lists, whether blocked or not.
 * CleanupRoutine only bounds the size of those lists, since each check already filters by time.
 * Labels map numeric sender ids to a name and text, and are used only in log messages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using MelonLoader;
using UnityEngine;
using VRC;
using VRC.SDKBase;

namespace App.Core
{
    public class EventGuard
    {
        /// <summary>
        /// Pairs a numeric sender id with a name and text. Lookups take the first entry with a
        /// matching Id, so a later duplicate of an id is never returned.
        /// </summary>
        private class EventLabel
        {
            public int Id;
            public string Name;
            public string Text;
        }

        /// <summary>
        /// One observed game event kept for the five-second rate window. ParameterString is filled
        /// only for SendRPC, so different RPCs are counted separately.
        /// </summary>
        private class RecordedVrcEvent
        {
            public string Sender;
            public VRC_EventHandler.VrcEventType EventType;
            public string ParameterString;
            public float Time;
        }

        /// <summary>
        /// One observed Photon event, matched by code and sender number within the five-second rate
        /// window.
        /// </summary>
        private class RecordedPhotonEvent
        {
            public byte Code;
            public int Sender;
            public float Time;
        }

        /// <summary>
        /// Limit on earlier matching events within five seconds. The Photon path multiplies it by
        /// GetRateMultiplier, so with 10 and code 1 an event is blocked once more than 80 earlier
        /// ones are recorded.
        /// </summary>
        public static float MaxEventsPerWindow = 10f;
        /// <summary>
        /// Used only when more than three but no more than MaxEventsPerWindow earlier events match.
        /// The event is blocked if the newest of them is younger than this many seconds.
        /// </summary>
        public static float MinEventGapSeconds = 0.5f;
        /// <summary>
        /// Only strings strictly longer than this are blocked. Null or whitespace-only strings are
        /// never measured.
        /// </summary>
        public static int MaxStringLength = 75;
        public static int MaxByteArrayLength = 300;
        /// <summary>
        /// Compared against the byte length of the BinaryFormatter output for the event's custom
        /// data.
        /// </summary>
        public static int MaxCustomDataSize = 6000;
        /// <summary>
        /// When true, Photon codes 209 and 210 are dropped before any size or rate check, and they
        /// are not recorded.
        /// </summary>
        public static bool BlockSpecialCodes = false;
        public static bool LogBlockedEvents = false;
        /// <summary>
        /// While false, both checks allow everything and record nothing, and CleanupRoutine returns
        /// at once.
        /// </summary>
        public static bool Enabled;
        /// <summary>
        /// Earliest Time.time at which CleanupRoutine prunes again, so pruning happens at most once
        /// per second.
        /// </summary>
        private static float nextCleanupTime = 0f;
        /// <summary>
        /// Gate for LogThrottled, which is set half a second ahead after each message.
        /// </summary>
        private static float nextLogTime = 0f;
        private static List<RecordedVrcEvent> vrcEvents = new List<RecordedVrcEvent>();
        private static List<RecordedPhotonEvent> photonEvents = new List<RecordedPhotonEvent>();
        private static List<EventLabel> labels = new List<EventLabel>();

        /// <summary>
        /// Being a coroutine, the body runs only on the first MoveNext. An id of 0 or empty text is
        /// ignored, and duplicate ids are appended rather than replaced.
        /// </summary>
        internal static IEnumerator CreateAddLabelRoutine(int id, string name, string text)
        {
            if (id == 0 || string.IsNullOrEmpty(text))
            {
                yield break;
            }
            EventLabel label = new EventLabel();
            label.Id = id;
            label.Name = name;
            label.Text = text;
            labels.Add(label);
        }

        /// <summary>
        /// Builds a new list without every label whose text matches exactly.
        /// </summary>
        internal static void RemoveLabelsByText(string text)
        {
            labels = (from x in labels
                      where x.Text != text
                      select x).ToList();
        }

        /// <summary>
        /// Returns null when no label has this id.
        /// </summary>
        internal static string GetLabelText(int id)
        {
            EventLabel label = (from q in labels
                                where q.Id == id
                                select q).FirstOrDefault();
            return label?.Text;
        }

        /// <summary>
        /// Dropping the recorded events restarts every rate count from zero.
        /// </summary>
        internal static void ClearAll()
        {
            vrcEvents.Clear();
            photonEvents.Clear();
            labels.Clear();
        }

        /// <summary>
        /// At most one message per half second, measured by Time.time. Messages in between are
        /// discarded, not queued.
        /// </summary>
        private static void LogThrottled(string message)
        {
            float now = Time.time;
            if (now > nextLogTime)
            {
                nextLogTime = now + 0.5f;
                MelonLogger.Msg(ConsoleColor.Cyan, message);
            }
        }

        /// <summary>
        /// Events with an unresolved sender, from the local user, or null pass without being
        /// recorded. Each size and position rejection returns before the recording step, so only
        /// events that reach the rate check count toward later rates.
        /// </summary>
        public static bool ShouldAllowVrcEvent(Player player, VRC_EventHandler.VrcEvent vrcEvent)
        {
            string senderId = ReferenceEquals(player, null) ? null : PlayerUtils.GetUserId(player);
            string senderName = player?.Method_Internal_get_APIUser_0()?.displayName;
            string localId = PlayerUtils.GetLocalUserId();
            bool known = senderId != null && senderName != null && localId != null;
            if (!Enabled || !known || senderId == localId || vrcEvent == null)
            {
                return true;
            }
            // Null when the event has no parameter object. In that case the position checks are
            // skipped.
            Vector3? position = vrcEvent.ParameterObject?.transform?.position;
            // This event type is always rejected, regardless of its size or rate.
            if (vrcEvent.EventType == VRC_EventHandler.VrcEventType.RunConsoleCommand)
            {
                if (LogBlockedEvents)
                {
                    LogThrottled(Localization.Strings.eur() + vrcEvent.EventType + Localization.Strings.eus() + senderName + Localization.Strings.eut() + senderId);
                }
                return false;
            }
            // Only arrays strictly longer than the limit are rejected.
            if (vrcEvent.ParameterBytes != null && vrcEvent.ParameterBytes.Length > MaxByteArrayLength)
            {
                if (LogBlockedEvents)
                {
                    LogThrottled(string.Format(Localization.Strings.euu(), vrcEvent.EventType, senderName, senderId, vrcEvent.ParameterBytes.Length, MaxByteArrayLength));
                }
                return false;
            }
            if (!string.IsNullOrWhiteSpace(vrcEvent.ParameterString) && vrcEvent.ParameterString.Length > MaxStringLength)
            {
                if (LogBlockedEvents)
                {
                    LogThrottled(string.Format(Localization.Strings.euv(), vrcEvent.EventType, senderName, senderId, vrcEvent.ParameterString.Length, MaxStringLength));
                }
                return false;
            }
            // Each ColorUtil test on the position can reject the event on its own, and they run in
            // this order.
            if (position != null)
            {
                if (ColorUtil.HasNaN(position.Value))
                {
                    if (LogBlockedEvents)
                    {
                        LogThrottled(Localization.Strings.euw() + senderName + Localization.Strings.eut() + senderId);
                    }
                    return false;
                }
                if (ColorUtil.HasInfinity(position.Value))
                {
                    if (LogBlockedEvents)
                    {
                        LogThrottled(Localization.Strings.eux() + senderName + Localization.Strings.eut() + senderId);
                    }
                    return false;
                }
                if (ColorUtil.IsOutOfWorld(position.Value))
                {
                    if (LogBlockedEvents)
                    {
                        LogThrottled(Localization.Strings.euy() + senderName + Localization.Strings.eut() + senderId);
                    }
                    return false;
                }
                Vector3? localPosition = PlayerUtils.GetLocalVrcPlayer()?.transform?.position;
                // Unity's Vector3 == allows a tiny tolerance, so a position almost exactly on the
                // local player also counts as a match.
                if (localPosition.HasValue && position.Value == localPosition.Value)
                {
                    if (LogBlockedEvents)
                    {
                        LogThrottled(Localization.Strings.euz() + senderName + Localization.Strings.eut() + senderId);
                    }
                    return false;
                }
            }
            float now = Time.time;
            float cutoff = now - 5f;
            // Earlier events from the same sender and type within five seconds. For SendRPC the
            // stored string must also match. Sorting newest first makes FirstOrDefault the latest
            // one.
            RecordedVrcEvent[] recent = (from q in vrcEvents
                                         where q.Sender == senderId && q.EventType == vrcEvent.EventType && q.Time >= cutoff
                                         where vrcEvent.EventType != VRC_EventHandler.VrcEventType.SendRPC || q.ParameterString == vrcEvent.ParameterString
                                         orderby q.Time descending
                                         select q).ToArray();
            bool allow = true;
            if (recent.Any())
            {
                // The current event is not yet in the list. With a limit of 10, the twelfth
                // matching event within five seconds sees 11 earlier ones and is blocked.
                if (recent.Count() > MaxEventsPerWindow)
                {
                    if (LogBlockedEvents)
                    {
                        LogThrottled(string.Format(Localization.Strings.eva(), vrcEvent.EventType, senderName, senderId, MaxEventsPerWindow));
                    }
                    allow = false;
                }
                else if (recent.Count() > 3)
                {
                    if (now - (recent.FirstOrDefault()?.Time ?? now) < MinEventGapSeconds)
                    {
                        if (LogBlockedEvents)
                        {
                            LogThrottled(string.Format(Localization.Strings.evb(), vrcEvent.EventType, senderName, senderId, MinEventGapSeconds));
                        }
                        allow = false;
                    }
                }
            }
            // Recorded even when blocked, so a sender who keeps sending stays over the limit until
            // five seconds pass without sending.
            RecordedVrcEvent record = new RecordedVrcEvent();
            record.Sender = senderId;
            record.EventType = vrcEvent.EventType;
            record.Time = now;
            record.ParameterString = vrcEvent.EventType == VRC_EventHandler.VrcEventType.SendRPC ? vrcEvent.ParameterString : null;
            vrcEvents.Add(record);
            return allow;
        }

        public static bool ShouldAllowPhotonEvent(EventData eventData)
        {
            // Events with sender 0 are allowed and not recorded.
            if (!Enabled || eventData == null || eventData.Sender == 0)
            {
                return true;
            }
            float now = Time.time;
            if (BlockSpecialCodes)
            {
                int code = eventData.Code;
                switch (code)
                {
                    case 209:
                    case 210:
                        {
                            if (LogBlockedEvents)
                            {
                                LogThrottled(string.Format(Localization.Strings.evc(), eventData.Code, DescribeSender(eventData.Sender)));
                            }
                            return false;
                        }
                }
            }
            // Skips wrappers with no native object behind them, since there is nothing to
            // serialize.
            if (eventData.CustomData != null && eventData.CustomData.Pointer != IntPtr.Zero)
            {
                // A failed serialization measures as 0, which passes this test. This message goes
                // straight to MelonLogger and is not throttled.
                if (GetSerializedSize(eventData.customData) > MaxCustomDataSize)
                {
                    if (LogBlockedEvents)
                    {
                        MelonLogger.Msg(ConsoleColor.Cyan, string.Format(Localization.Strings.evd(), eventData.Code, DescribeSender(eventData.Sender), MaxCustomDataSize));
                    }
                    return false;
                }
            }
            float cutoff = now - 5f;
            // The same five-second window, matched by code and sender instead of by event type.
            RecordedPhotonEvent[] recent = (from q in photonEvents
                                            where q.Code == eventData.Code && q.Sender == eventData.Sender && q.Time >= cutoff
                                            orderby q.Time descending
                                            select q).ToArray();
            bool allow = true;
            if (recent.Any())
            {
                // Unlisted codes use a multiplier of 1. This path has no minimum-gap check.
                float multiplier = GetRateMultiplier(eventData.Code);
                if (recent.Count() > MaxEventsPerWindow * multiplier)
                {
                    if (LogBlockedEvents)
                    {
                        LogThrottled(string.Format(Localization.Strings.eve(), eventData.Code, DescribeSender(eventData.Sender), MaxEventsPerWindow, multiplier));
                    }
                    allow = false;
                }
            }
            // Recorded even when blocked, like the game-event path.
            RecordedPhotonEvent record = new RecordedPhotonEvent();
            record.Code = eventData.Code;
            record.Sender = eventData.Sender;
            record.Time = now;
            photonEvents.Add(record);
            return allow;
        }

        /// <summary>
        /// Serializes into an in-memory stream and returns its length. Null data and any exception
        /// both return 0, and the stream is disposed in every case.
        /// </summary>
        private static long GetSerializedSize(Il2CppSystem.Object data)
        {
            if (data == null)
            {
                return 0L;
            }
            Il2CppSystem.IO.MemoryStream stream = null;
            try
            {
                Il2CppSystem.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new Il2CppSystem.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                stream = new Il2CppSystem.IO.MemoryStream();
                formatter.Serialize(stream, data);
                return stream.Length;
            }
            catch (Exception)
            {
                return 0L;
            }
            finally
            {
                stream?.Dispose();
            }
        }

        /// <summary>
        /// Codes 1 and 7 get eight times the window limit, and 209, 210, 6 and 9 get three times.
        /// For example, code 6 with a limit of 10 allows up to 30 earlier events.
        /// </summary>
        private static float GetRateMultiplier(byte code)
        {
            switch (code)
            {
                case 1:
                case 7:
                    {
                        return 8f;
                    }
                case 209:
                case 210:
                case 6:
                case 9:
                    {
                        return 3f;
                    }
            }
            return 1f;
        }

        /// <summary>
        /// Runs to completion on its first step. It replaces both lists with copies that keep only
        /// the last five seconds.
        /// </summary>
        public static IEnumerator CleanupRoutine()
        {
            float now = Time.time;
            if (!Enabled || now <= nextCleanupTime)
            {
                yield break;
            }
            nextCleanupTime = now + 1f;
            float cutoff = now - 5f;
            vrcEvents = vrcEvents.Where(q => q.Time >= cutoff).ToList();
            photonEvents = photonEvents.Where(q => q.Time >= cutoff).ToList();
        }

        /// <summary>
        /// Gives the label's name, separator and text, or a formatted fallback that includes the
        /// raw id when no label exists.
        /// </summary>
        private static string DescribeSender(int id)
        {
            EventLabel label = (from q in labels
                                where q.Id == id
                                select q).FirstOrDefault();
            return label != null ? label.Name + Localization.Strings.eut() + label.Text : string.Format(Localization.Strings.evf(), id);
        }
    }
}
