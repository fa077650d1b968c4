/*
 * Reads the resources embedded in the add-on's assembly.
 */
using System.IO;
using System.Reflection;

namespace App.Core
{
    public static class EmbeddedResources
    {
        /// <summary>
        /// The cursor atlas image (PNG), read from the embedded resource.
        /// </summary>
        public static Stream GetCursorAtlas()
        {
            return Assembly.GetExecutingAssembly().GetManifestResourceStream("App.Resources.CursorAtlas.png");
        }
    }
}
