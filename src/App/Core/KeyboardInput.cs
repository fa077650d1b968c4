/*
 * Reports which keyboard keys went down, are held or came up in the current Unity frame. Each
 * result is a lazily evaluated sequence over one cached array of key codes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace App.Core
{
    public static class KeyboardInput
    {
        /// <summary>
        /// Built once when the type loads; keeping only codes below Mouse0 drops Unity's mouse and
        /// joystick buttons, which are numbered from Mouse0 upward.
        /// </summary>
        private static readonly KeyCode[] KnownKeys =
            Enum.GetValues(typeof(KeyCode)).Cast<KeyCode>().Where(key => key < KeyCode.Mouse0).ToArray();

        public static IEnumerable<KeyCode> KeysPressed()
        {
            // anyKeyDown skips the scan on frames with no new press. Because this is an iterator,
            // the check and scan run only when the result is enumerated, so enumerate it in the
            // same frame.
            if (Input.anyKeyDown)
                for (var i = 0; i < KnownKeys.Length; i++)
                    if (Input.GetKeyDown(KnownKeys[i]))
                        yield return KnownKeys[i];
        }

        public static IEnumerable<KeyCode> KeysHeld()
        {
            if (Input.anyKey)
                for (var i = 0; i < KnownKeys.Length; i++)
                    if (Input.GetKey(KnownKeys[i]))
                        yield return KnownKeys[i];
        }

        public static IEnumerable<KeyCode> KeysReleased()
        {
            // Unity has no any-key-up flag, so every key is tested on each enumeration.
            for (var i = 0; i < KnownKeys.Length; i++)
                if (Input.GetKeyUp(KnownKeys[i]))
                    yield return KnownKeys[i];
        }
    }
}
