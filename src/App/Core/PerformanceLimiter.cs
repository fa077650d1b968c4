namespace App.Core
{
    public static class PerformanceLimiter
    {
        public static bool isReady;
        public static bool isLimitEnabled;
        public static bool isDynamicEnabled;
        public static int abs = 30;
        public static int maxFrameRate = 90;
    }
}
