using System.Collections;

namespace App.Core
{
    public static class PickupProtection
    {
        public static bool ProtectPickups;

        public static void ClearPickupState()
        {
        }

        public static IEnumerator RestorePickupsRoutine()
        {
            yield break;
        }
    }
}
