// Stand-in for MelonLoader (MelonMod, MelonInfo/MelonGame attributes, MelonLogger, MelonCoroutines)
// - the real loader is not available here. The Host loads the mod through StandIn.Runtime.LoadMod
// and drives the lifecycle; the logger writes lines to standard output; coroutines run on the
// stand-in frame clock (StandIn.Coroutines).
using System;
using System.Collections;

namespace MelonLoader
{
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class MelonInfoAttribute : Attribute
    {
        public MelonInfoAttribute(Type type, string name, string version, string author, string downloadLink = null)
        {
            SystemType = type; Name = name; Version = version; Author = author; DownloadLink = downloadLink;
        }
        public Type SystemType { get; }
        public string Name { get; }
        public string Version { get; }
        public string Author { get; }
        public string DownloadLink { get; }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class MelonGameAttribute : Attribute
    {
        public MelonGameAttribute(string developer = null, string name = null) { Developer = developer; Name = name; }
        public string Developer { get; }
        public string Name { get; }
    }

    /// <summary>On a mod assembly: do not apply its [HarmonyPatch] classes automatically.</summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class HarmonyDontPatchAllAttribute : Attribute { }

    public abstract class MelonBase
    {
        public MelonInfoAttribute Info { get; internal set; }
        /// <summary>The mod's Harmony instance (id = its assembly's full name).</summary>
        public HarmonyLib.Harmony HarmonyInstance { get; internal set; }
    }

    public abstract class MelonMod : MelonBase
    {
        public virtual void OnApplicationStart() { }
        public virtual void OnSceneWasLoaded(int buildIndex, string sceneName) { }
        public virtual void OnUpdate() { }
        public virtual void OnLateUpdate() { }
        public virtual void OnApplicationQuit() { }
    }

    /// <summary>Writes each message as one line on standard output (errors tagged).</summary>
    public static class MelonLogger
    {
        private static readonly object sync = new object();

        private static void Write(string line)
        {
            lock (sync) Console.Out.WriteLine(line);
        }

        public static void Msg(string txt) => Write(txt);
        public static void Msg(ConsoleColor color, string txt) => Write(txt);
        public static void Error(string txt) => Write("[Error] " + txt);
    }

    public static class MelonCoroutines
    {
        /// <summary>Runs the routine's first step now and the rest on later frames; returns a token for Stop.</summary>
        public static object Start(IEnumerator routine) => StandIn.Coroutines.Start(routine);
        public static void Stop(object coroutineToken) => StandIn.Coroutines.Stop(coroutineToken);
    }
}
