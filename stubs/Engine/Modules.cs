// Stand-in for UnityEngine.SceneManagement, UnityEngine.XR and UnityEngine.Networking (the real
// engine is not available here). There is one active scene that the Host switches through
// StandIn.Runtime.LoadScene; there is no VR device; there is no network: a web request for a
// file:// URL or a plain local path reads the file, any other URL fails as an offline request would.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(string name, int buildIndex, int handle) { this.name = name; this.buildIndex = buildIndex; this.handle = handle; }

        public string name { get; }
        public int buildIndex { get; }
        public int handle { get; }
    }

    public static class SceneManager
    {
        private static int lastHandle = 1;
        private static Scene active = new Scene("Main", 0, 1);
        internal static readonly Scene DontDestroyOnLoadScene = new Scene("DontDestroyOnLoad", -1, -1);

        public static Scene GetActiveScene() => active;

        /// <summary>Destroys every root object not kept by DontDestroyOnLoad, then makes a new active scene.</summary>
        internal static Scene Load(string name, int buildIndex)
        {
            GameObject[] doomed = Transform.roots.Select(t => t.gameObject).Where(g => !g.dontDestroyOnLoad).ToArray();
            foreach (var go in doomed) Object.Destroy(go);
            active = new Scene(name, buildIndex, ++lastHandle);
            return active;
        }
    }
}

namespace UnityEngine.XR
{
    public static class XRDevice
    {
        /// <summary>No headset here (settable for tests).</summary>
        public static bool isPresent { get; set; }
    }
}

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler : Il2CppSystem.Object
    {
        public byte[] data { get; internal set; }
        internal virtual void Receive(byte[] bytes) => data = bytes;
    }

    public class DownloadHandlerTexture : DownloadHandler
    {
        public Texture2D texture { get; private set; }

        internal override void Receive(byte[] bytes)
        {
            base.Receive(bytes);
            texture = new Texture2D(2, 2);
            texture.LoadImage(bytes);
        }

        /// <summary>The downloaded texture, or null when the request failed.</summary>
        public static Texture2D GetContent(UnityWebRequest www) => (www?.downloadHandler as DownloadHandlerTexture)?.texture;
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class UnityWebRequest : Il2CppSystem.Object, IDisposable
    {
        public UnityWebRequest(string url) { this.url = url; }

        public string url { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public string error { get; private set; }
        public bool isDone { get; private set; }
        public bool isNetworkError { get; private set; }

        /// <summary>Completes at once: reads a local file, or fails like an offline request.</summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var path = LocalPath(url);
            if (path == null)
            {
                isNetworkError = true;
                error = "Cannot resolve destination host";
            }
            else if (!File.Exists(path))
            {
                isNetworkError = true;
                error = "Cannot connect to destination host";
            }
            else
            {
                try
                {
                    downloadHandler?.Receive(File.ReadAllBytes(path));
                }
                catch (Exception e)
                {
                    isNetworkError = true;
                    error = e.Message;
                }
            }
            isDone = true;
            return new UnityWebRequestAsyncOperation { isDone = true };
        }

        private static string LocalPath(string url)
        {
            if (string.IsNullOrEmpty(url)) return null;
            if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
                return Uri.TryCreate(url, UriKind.Absolute, out var uri) ? uri.LocalPath : url.Substring(5);
            return url.Contains("://") ? null : url;
        }

        public void Dispose() { }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => new UnityWebRequest(uri) { downloadHandler = new DownloadHandlerTexture() };
    }
}
