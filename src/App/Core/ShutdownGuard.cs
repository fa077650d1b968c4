namespace App.Core
{
    public static class ShutdownGuard
    {
        public static bool Enabled;
    }
}
