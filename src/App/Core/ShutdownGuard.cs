/*
 * Guards the player's place against a shutdown the mod did not ask for. While Enabled, a quit
 * that did not come from PlayerUtils.QuitWithSavedLocation (ExitGuardModule.restartAfterExit is
 * still false) goes through that same chain first: the world, instance, position and rotation are
 * stored, so the next start goes back there as after the mod's own quit.
 */
namespace App.Core
{
    public static class ShutdownGuard
    {
        public static bool Enabled;

        /// <summary>
        /// Called when the game quits. The quit is already under way, so the Quit that the chain
        /// asks for again changes nothing.
        /// </summary>
        public static void OnApplicationQuit()
        {
            if (!Enabled || ExitGuardModule.restartAfterExit || PlayerUtils.GetLocalVrcPlayer() == null)
            {
                return;
            }
            PlayerUtils.QuitWithSavedLocation(true);
        }
    }
}
