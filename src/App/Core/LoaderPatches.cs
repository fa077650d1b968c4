namespace App.Core
{
    public static class LoaderPatches
    {
        public static bool firstPatchEnabled;
        public static bool secondPatchEnabled;
    }
}
