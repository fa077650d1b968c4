namespace App.Core
{
    public static class ModuleFour
    {
        public static bool Enabled;
        public static float ue = 1f;
        public static bool ub;

        public static void Activate()
        {
        }

        public static void Deactivate()
        {
        }

        public static void ui()
        {
        }
    }
}
