// Stand-in for the game's mod loader: the base class of the mods it creates and starts.
namespace MioModLoader
{
    public abstract class Mod
    {
        // The loader calls this once after creating the mod.
        public abstract void Initialize();

        public void LogMessage(string message) => Console.WriteLine($"[{GetType().Name}] {message}");
    }
}
