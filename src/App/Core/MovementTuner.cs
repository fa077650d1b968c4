namespace App.Core
{
    public static class MovementTuner
    {
        public static bool useAlternateSpeeds;
        public static float alternateStrafeSpeed = 6f;
        public static float cmd = 3f;

        public static void ApplyMovementSpeeds()
        {
        }
    }
}
