// Stand-in for the engine's player loop (Unity + MelonLoader are not available here): the frame
// clock, the input latch, the coroutine scheduler, scene loading and mod loading, driven by the Host.
//
// What the Host calls, in this order:
//   1. Build the scene (new GameObject(...), AddComponent, SetParent); mark the objects that
//      survive world changes with Object.DontDestroyOnLoad.
//   2. var mod = Runtime.LoadMod(modAssembly);   // [MelonInfo] type, HarmonyInstance, PatchAll
//      mod.OnApplicationStart();
//   3. Every frame, either Runtime.RunFrame(mod), or by hand:
//        Runtime.BeginFrame();      // Time.time += FrameSeconds, frameCount++, latch input
//        mod.OnUpdate();
//        Runtime.RunCoroutines();   // yield null / elapsed WaitForSeconds resume here
//        mod.OnLateUpdate();
//   4. Between frames: Runtime.SetHeldKeys(keys) / Runtime.SetScroll(v) set the input of the NEXT
//      frame only (the frame after that sees no keys, so GetKeyUp fires there).
//      World change: var scene = Runtime.LoadScene(name, index); build the world's objects;
//      mod.OnSceneWasLoaded(scene.buildIndex, scene.name).
//   5. After each frame check Runtime.QuitRequested (Application.Quit was called); at the end
//      call mod.OnApplicationQuit().
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MelonLoader;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace StandIn
{
    public static class Runtime
    {
        private static double clock;

        /// <summary>Game seconds per frame (0.05 = 20 frames per second).</summary>
        public static float FrameSeconds { get; set; } = 0.05f;

        /// <summary>True once the mod called Application.Quit (the process is not ended).</summary>
        public static bool QuitRequested => Application.QuitRequested;

        /// <summary>Starts a frame: advances Time.time/frameCount and makes the pending input current.</summary>
        public static void BeginFrame()
        {
            clock += FrameSeconds;
            Time.time = (float)clock;
            Time.frameCount++;
            Input.Latch();
        }

        /// <summary>Steps every running coroutine once (those already stepped this frame wait for the next).</summary>
        public static void RunCoroutines() => Coroutines.RunAll();

        /// <summary>The keys held during the next frame only.</summary>
        public static void SetHeldKeys(IEnumerable<KeyCode> keys) => Input.SetPending(keys);

        /// <summary>The mouse wheel (Input.GetAxis of a scroll axis) during the next frame only.</summary>
        public static void SetScroll(float value) => Input.SetPendingScroll(value);

        /// <summary>Destroys the scene's objects (not the DontDestroyOnLoad ones) and makes a new active scene.</summary>
        public static Scene LoadScene(string name, int buildIndex) => SceneManager.Load(name, buildIndex);

        /// <summary>
        /// Loads a mod as MelonLoader does: creates the type named by [assembly: MelonInfo], gives it a
        /// Harmony instance and applies the assembly's [HarmonyPatch] classes (unless
        /// [assembly: HarmonyDontPatchAll]). Lifecycle calls are left to the caller.
        /// </summary>
        public static MelonMod LoadMod(Assembly assembly)
        {
            var info = assembly.GetCustomAttribute<MelonInfoAttribute>()
                ?? throw new InvalidOperationException(assembly.GetName().Name + " has no [assembly: MelonInfo]");
            var mod = (MelonMod)Activator.CreateInstance(info.SystemType, true);
            mod.Info = info;
            mod.HarmonyInstance = new HarmonyLib.Harmony(assembly.FullName);
            if (assembly.GetCustomAttribute<HarmonyDontPatchAllAttribute>() == null)
                mod.HarmonyInstance.PatchAll(assembly);
            return mod;
        }

        /// <summary>One whole frame: BeginFrame, OnUpdate, RunCoroutines, OnLateUpdate (exceptions are logged, as MelonLoader does).</summary>
        public static void RunFrame(MelonMod mod)
        {
            BeginFrame();
            Guard(mod.OnUpdate);
            RunCoroutines();
            Guard(mod.OnLateUpdate);
        }

        private static void Guard(Action call)
        {
            try { call(); }
            catch (Exception e) { MelonLogger.Error(e.ToString()); }
        }
    }

    /// <summary>
    /// The coroutine scheduler behind MelonCoroutines. A routine runs its first step inside Start;
    /// after that: yield null (or any other value) = next frame, WaitForSeconds = once Time.time has
    /// reached the target, a yielded IEnumerator runs nested (at once), a yielded Start token or
    /// AsyncOperation = once it is done. An exception is logged with MelonLogger.Error and ends
    /// that routine only.
    /// </summary>
    internal static class Coroutines
    {
        private sealed class Routine
        {
            public readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
            public float ResumeAt = float.NegativeInfinity;
            public Routine WaitFor;
            public UnityEngine.AsyncOperation WaitOperation;
            public int LastFrame = int.MinValue;
            public bool Done;
        }

        private static readonly List<Routine> running = new List<Routine>();

        internal static object Start(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            var r = new Routine();
            r.Stack.Push(routine);
            lock (running) running.Add(r);
            Step(r);
            return r;
        }

        internal static void Stop(object token)
        {
            if (token is Routine r) Finish(r);
        }

        internal static void RunAll()
        {
            Routine[] snapshot;
            lock (running) snapshot = running.ToArray();
            foreach (var r in snapshot)
            {
                if (r.Done || r.LastFrame == Time.frameCount) continue;
                if (Time.time + 1e-4f < r.ResumeAt) continue;
                if (r.WaitFor != null && !r.WaitFor.Done) continue;
                if (r.WaitOperation != null && !r.WaitOperation.isDone) continue;
                Step(r);
            }
        }

        private static void Finish(Routine r)
        {
            r.Done = true;
            lock (running) running.Remove(r);
        }

        private static void Step(Routine r)
        {
            lock (r)
            {
                r.LastFrame = Time.frameCount;
                r.ResumeAt = float.NegativeInfinity;
                r.WaitFor = null;
                r.WaitOperation = null;
                while (!r.Done)
                {
                    var top = r.Stack.Peek();
                    bool moved;
                    try { moved = top.MoveNext(); }
                    catch (Exception e)
                    {
                        MelonLogger.Error(e.ToString());
                        Finish(r);
                        return;
                    }
                    if (!moved)
                    {
                        r.Stack.Pop();
                        if (r.Stack.Count == 0) Finish(r);
                        continue;
                    }
                    switch (top.Current)
                    {
                        case WaitForSeconds wait: r.ResumeAt = Time.time + wait.seconds; return;
                        case IEnumerator nested: r.Stack.Push(nested); continue;
                        case Routine other: r.WaitFor = other; return;
                        case UnityEngine.AsyncOperation operation: r.WaitOperation = operation; return;
                        default: return;
                    }
                }
            }
        }
    }
}
