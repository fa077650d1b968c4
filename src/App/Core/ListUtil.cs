/*
 * Second set of helpers, mostly for lists and dictionaries: copies, page chunks, key list
 * matching, slicing the cursor atlas into sprites, adding and removing nameplate entries, colour
 * and rotation copies, rotating a point about a pivot and replacing an entry in place.
 * AnnounceError reports a message on the console and the on-screen log. Members that ColorUtil also
 * holds pass on to ColorUtil's body.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using App.Ui;
using MelonLoader;
using UnityEngine;

namespace App.Core
{
    public static class ListUtil
    {
        /// <summary>
        /// A new list holding the same items, so the caller can serialise it while the original
        /// changes.
        /// </summary>
        public static List<T> CopyList<T>(List<T> list)
        {
            return new List<T>(list);
        }

        public static T DeepCopy<T>(T obj)
        {
            return ColorUtil.DeepCopy<T>(obj);
        }

        public static IEnumerable<List<T>> SplitIntoRows<T>(List<T> list, int size)
        {
            return ColorUtil.SplitIntoRows<T>(list, size);
        }

        /// <summary>
        /// True when both lists hold the same items. With sort set, order does not matter.
        /// </summary>
        public static bool HaveSameItems<T>(List<T> a, List<T> b, bool sort)
        {
            if (a == null || b == null || a.Count != b.Count)
            {
                return false;
            }
            return sort ? a.OrderBy(x => x).SequenceEqual(b.OrderBy(x => x)) : a.SequenceEqual(b);
        }

        /// <summary>
        /// Reads the whole stream into bytes.
        /// </summary>
        public static byte[] ReadAllBytes(Stream data)
        {
            using (data)
            using (MemoryStream memory = new MemoryStream())
            {
                data.CopyTo(memory);
                return memory.ToArray();
            }
        }

        /// <summary>
        /// Cuts count frames of width x height from the atlas, left to right and then row by row
        /// from the top.
        /// </summary>
        public static List<Sprite> SliceSprites(Texture2D atlas, int width, int height, int count)
        {
            List<Sprite> frames = new List<Sprite>();
            int columns = Math.Max(1, atlas.width / width);
            for (int i = 0; i < count; i++)
            {
                int x = i % columns * width;
                int y = atlas.height - (i / columns + 1) * height;
                frames.Add(Sprite.Create(atlas, new Rect(x, y, width, height), new Vector2(0.5f, 0.5f)));
            }
            return frames;
        }

        public static void SetEntry<TKey, TValue>(ConcurrentDictionary<TKey, TValue> dictionary, TKey key, TValue value)
        {
            dictionary[key] = value;
        }

        public static void RemoveEntry<TKey, TValue>(ConcurrentDictionary<TKey, TValue> dictionary, TKey key)
        {
            dictionary.TryRemove(key, out _);
        }

        public static Color WithAlpha(Color c, float alpha)
        {
            return new Color(c.r, c.g, c.b, alpha);
        }

        public static Quaternion CopyRotation(Quaternion q)
        {
            return new Quaternion(q.x, q.y, q.z, q.w);
        }

        /// <summary>
        /// Rotates point about pivot by the given Euler angles.
        /// </summary>
        public static Vector3 RotateAround(Vector3 point, Vector3 pivot, Vector3 eulerAngles)
        {
            return Quaternion.Euler(eulerAngles) * (point - pivot) + pivot;
        }

        /// <summary>
        /// Puts newItem where oldItem stands, or at the end when oldItem is not in the list.
        /// </summary>
        public static void ReplaceOrAdd<T>(List<T> list, T oldItem, T newItem)
        {
            int index = list.IndexOf(oldItem);
            if (index < 0)
            {
                list.Add(newItem);
                return;
            }
            list[index] = newItem;
        }

        public static Color CopyColor(Color c)
        {
            return ColorUtil.CopyColor(c);
        }

        public static void AnnounceError(string message, object extra = null)
        {
            MelonLogger.Msg(ConsoleColor.Red, message);
            LogOverlay.AddLogEntry(message, Color.red);
        }

        /// <summary>
        /// Runs action on a copy of the items, so the action may remove or destroy them.
        /// </summary>
        public static void ForEach<T>(IEnumerable<T> items, Action<T> action)
        {
            foreach (T item in items.ToList())
            {
                action(item);
            }
        }

        /// <summary>
        /// The part of s before its last separator; s itself when there is none.
        /// </summary>
        public static string TrimAfterLast(string s, string separator)
        {
            int index = s.LastIndexOf(separator, StringComparison.Ordinal);
            return index < 0 ? s : s.Substring(0, index);
        }
    }
}
