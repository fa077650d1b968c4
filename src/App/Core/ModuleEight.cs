namespace App.Core
{
    public static class ModuleEight
    {
        public static bool Enabled;

        public static void Cleanup()
        {
        }
    }
}
