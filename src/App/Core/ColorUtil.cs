/*
 * Small helpers shared across the add-on: formatting slider numbers, shortening labels, running an
 * action after a delay, trying reflected methods until one works, splitting lists into rows and
 * copying values. HasNaN, HasInfinity and IsOutOfWorld test event positions, and AnnounceJoin,
 * Announce and Notify_IndFPS_Optimizer announce things both on the console and on the on-screen
 * log. ListUtil holds a second set of helpers; where both classes hold the same member, ListUtil
 * passes on to the body here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using App.Ui;
using MelonLoader;
using UnityEngine;

namespace App.Core
{
    public static class ColorUtil
    {
        /// <summary>
        /// Positions farther than this from the origin are treated as out of the world.
        /// </summary>
        public static float MaxWorldDistance = 100000f;

        /// <summary>
        /// Formats a slider value: whole numbers without decimals, other values with at most two.
        /// </summary>
        public static string FormatSliderValue(float value, bool wholeNumbers)
        {
            return wholeNumbers ? Math.Round(value).ToString(CultureInfo.InvariantCulture) : value.ToString("0.##", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Cuts text to at most maxLength characters; null stays null.
        /// </summary>
        public static string Truncate(string text, int maxLength)
        {
            return text == null || text.Length <= maxLength ? text : text.Substring(0, maxLength);
        }

        /// <summary>
        /// Runs action once delay seconds of game time from now. With a duration, it runs again
        /// every delay seconds until that many seconds have passed since the first run.
        /// </summary>
        public static void RunAfter(Action action, float delay, float duration = 0f)
        {
            MelonCoroutines.Start(RunDelayed(action, delay, duration));
        }

        private static IEnumerator RunDelayed(Action action, float delay, float duration)
        {
            yield return new WaitForSeconds(delay);
            float end = Time.time + duration;
            action();
            while (Time.time + delay <= end)
            {
                yield return new WaitForSeconds(delay);
                action();
            }
        }

        /// <summary>
        /// Invokes each candidate on instance with args and returns the first method that did not
        /// throw, with its result; null when every candidate fails.
        /// </summary>
        public static Tuple<MethodInfo, object> InvokeFirstWorking(List<MethodInfo> candidates, object instance, object[] args)
        {
            foreach (MethodInfo method in candidates)
            {
                try
                {
                    return new Tuple<MethodInfo, object>(method, method.Invoke(method.IsStatic ? null : instance, args));
                }
                catch (Exception)
                {
                }
            }
            return null;
        }

        /// <summary>
        /// Splits list into consecutive rows of size items; the last row may be shorter.
        /// </summary>
        public static IEnumerable<List<T>> SplitIntoRows<T>(List<T> list, int size)
        {
            for (int i = 0; i < list.Count; i += size)
            {
                yield return list.GetRange(i, Math.Min(size, list.Count - i));
            }
        }

        /// <summary>
        /// Returns an independent copy of value: value types as they are, lists, arrays and
        /// dictionaries element by element, other objects field by field.
        /// </summary>
        public static T DeepCopy<T>(T value)
        {
            return (T)CopyObject(value);
        }

        private static object CopyObject(object value)
        {
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum)
            {
                return value;
            }
            Type type = value.GetType();
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(CopyObject(array.GetValue(i)), i);
                }
                return copy;
            }
            if (value is IDictionary dictionary && type.IsGenericType)
            {
                IDictionary copy = (IDictionary)Activator.CreateInstance(type);
                foreach (DictionaryEntry entry in dictionary)
                {
                    copy.Add(CopyObject(entry.Key), CopyObject(entry.Value));
                }
                return copy;
            }
            if (value is IList list && type.IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in list)
                {
                    copy.Add(CopyObject(item));
                }
                return copy;
            }
            object clone = type.IsValueType ? value : RuntimeHelpers.GetUninitializedObject(type);
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    field.SetValue(clone, CopyObject(field.GetValue(value)));
                }
            }
            return clone;
        }

        /// <summary>
        /// Black on light backgrounds, white on dark ones.
        /// </summary>
        public static Color ContrastingTextColor(Color background)
        {
            float luminance = 0.299f * background.r + 0.587f * background.g + 0.114f * background.b;
            return luminance > 0.5f ? Color.black : Color.white;
        }

        /// <summary>
        /// Opens url in the system's browser.
        /// </summary>
        public static void OpenUrl(string url)
        {
            Application.OpenURL(url);
        }

        public static string ReplaceText(string text, string oldValue, string newValue)
        {
            return string.IsNullOrEmpty(oldValue) ? text : text.Replace(oldValue, newValue);
        }

        /// <summary>
        /// True when any coordinate is not a number.
        /// </summary>
        public static bool HasNaN(Vector3 p)
        {
            return float.IsNaN(p.x) || float.IsNaN(p.y) || float.IsNaN(p.z);
        }

        /// <summary>
        /// True when any coordinate is infinite.
        /// </summary>
        public static bool HasInfinity(Vector3 p)
        {
            return float.IsInfinity(p.x) || float.IsInfinity(p.y) || float.IsInfinity(p.z);
        }

        /// <summary>
        /// True when the position lies farther than MaxWorldDistance on any axis.
        /// </summary>
        public static bool IsOutOfWorld(Vector3 p)
        {
            return Math.Abs(p.x) > MaxWorldDistance || Math.Abs(p.y) > MaxWorldDistance || Math.Abs(p.z) > MaxWorldDistance;
        }

        public static Color CopyColor(Color c)
        {
            return new Color(c.r, c.g, c.b, c.a);
        }

        /// <summary>
        /// Announces a join: the console line carries the full text, the on-screen log the short one.
        /// </summary>
        public static void AnnounceJoin(string consoleText, string hudText)
        {
            MelonLogger.Msg(ConsoleColor.Green, consoleText);
            LogOverlay.AddLogEntry(hudText, Color.green);
        }

        /// <summary>
        /// Announces text on the console and on the on-screen log.
        /// </summary>
        public static void Announce(string text)
        {
            MelonLogger.Msg(ConsoleColor.Yellow, text);
            LogOverlay.AddLogEntry(text, Color.yellow);
        }

        public static Vector3 CopyVector(Vector3 v)
        {
            return new Vector3(v.x, v.y, v.z);
        }

        /// <summary>
        /// Rounds each coordinate to two decimals for display.
        /// </summary>
        public static Vector3 Vector3Display(Vector3 v)
        {
            return new Vector3((float)Math.Round(v.x, 2), (float)Math.Round(v.y, 2), (float)Math.Round(v.z, 2));
        }

        /// <summary>
        /// The object's names from its root down, joined with '/'.
        /// </summary>
        public static string GetTransformPath(Transform t)
        {
            List<string> names = new List<string>();
            for (Transform current = t; current != null; current = current.parent)
            {
                names.Insert(0, current.name);
            }
            return string.Join("/", names);
        }

        public static void Notify_IndFPS_Optimizer(string message, object extra = null)
        {
            MelonLogger.Msg(ConsoleColor.Cyan, message);
            LogOverlay.AddLogEntry(message, Color.cyan);
        }
    }
}
