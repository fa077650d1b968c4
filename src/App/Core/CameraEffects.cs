using System.Collections;

namespace App.Core
{
    public static class CameraEffects
    {
        public static bool effectsEnabled;
        public static bool firstModeEnabled;
        public static bool secondModeEnabled;
        public static bool extraEffectEnabled;
        public static float cgd = 8f;
        public static float cge = 8f;

        public static IEnumerator ApplyModesRoutine()
        {
            yield break;
        }

        public static IEnumerator ApplyEffectsRoutine()
        {
            yield break;
        }
    }
}
