// Stand-in for the game's modding API: the mod menu, its pages and their options.
using MioModLoader;

namespace MioModdingApi
{
    public static class ModMenu
    {
        public static readonly Dictionary<Mod, ModMenuPage> Pages = new();

        public static ModMenuPage RegisterMod(Mod mod, string name, string description) =>
            Pages[mod] = new ModMenuPage { Name = name, Description = description };
    }

    public class ModMenuPage
    {
        public string Name, Description;
        public readonly Dictionary<string, ModOption> Options = new();

        public NumberOption RegisterNumber(string id, string name, int minValue, int maxValue, int step, int defaultValue, string description, string format) =>
            Register(id, new NumberOption { Name = name, Value = defaultValue, Format = format });

        public ToggleOption RegisterToggle(string id, string name, bool defaultValue, string description) =>
            Register(id, new ToggleOption { Name = name, Value = defaultValue });

        private T Register<T>(string id, T option) where T : ModOption
        {
            Options[id] = option;
            return option;
        }
    }

    public abstract class ModOption
    {
        public string Name;

        // What the menu shows, and what a player enters.
        public abstract string Text { get; set; }
    }

    public class NumberOption : ModOption
    {
        public int Value;
        public string Format;

        public override string Text { get => string.Format(Format, Value); set => Value = int.Parse(value); }
    }

    public class ToggleOption : ModOption
    {
        public bool Value;

        public override string Text { get => Value.ToString(); set => Value = bool.Parse(value); }
    }
}
