namespace App.Core
{
    public static class PlayerShaderSwapper
    {
        public static bool ApplyToSelf;
        public static bool ApplyToOthers;
    }
}
