/*
 * Base of the add-on's modules. ModLoader creates each module once and drives it: Setup at
 * application start, Begin once the game's interface is ready, Tick every frame and OnSceneLoaded
 * after every scene load. ModuleName and ModuleId identify the module in logs.
 */
namespace App.Core
{
    public abstract class ModuleBase
    {
        public abstract string ModuleName();

        public abstract string ModuleId();

        public virtual void Setup()
        {
        }

        public virtual void Begin()
        {
        }

        public virtual void Tick()
        {
        }

        public virtual void OnSceneLoaded(int buildIndex, string sceneName)
        {
        }
    }
}
