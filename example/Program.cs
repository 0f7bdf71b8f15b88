// The host's part: loads the mod as the loader does, sets options as a player would, runs the hooked functions.
using CombatTweaks;
using MioGame;
using MioGame.GlobalFunctions;
using MioModdingApi;

var mod = new CombatTweaksMod();
mod.Initialize();

var page = ModMenu.Pages[mod];
foreach (var arg in args)
{
    var parts = arg.Split('=', 2);
    if (!page.Options.TryGetValue(parts[0], out var option))
    {
        Console.WriteLine($"No option '{parts[0]}'");
        return 1;
    }
    option.Text = parts.ElementAtOrDefault(1);
}

Console.WriteLine($"{page.Name}: {page.Description}");
foreach (var option in page.Options.Values)
    Console.WriteLine($"  {option.Name}: {option.Text}");

unsafe
{
    var state = new Game();
    state.mio.attack_upgrades = 5;
    Game.fixed_update(&state);

    var mio = &state.mio;
    var attack = new Mio.Slash.Attack();
    Print("Slash", game.mio.compute_slash_damage(mio, &attack));
    Print("Hook slash", game.mio.compute_hook_slash_damage(mio, false));
    Print("Perfect hook slash", game.mio.compute_hook_slash_damage(mio, true));
    Print("Strider spear", game.mio.mio_compute_damage(mio, Mio.Slash.Attack_damage.STRIDER_SPEAR));

    // Wildcat, not slashing: a hit asks the game to end it on the next frame.
    state.mio.slash.berserker.ult_charged._value = true;
    state.mio.slash.berserker.consume_ult_next_frame = true;
    Game.fixed_update(&state);
    Console.WriteLine($"Wildcat after a hit: {state.mio.slash.berserker.ult_charged._value}");
}
return 0;

static void Print(string name, Damage damage) =>
    Console.WriteLine($"{name}: base {damage.@base}, upgrade {damage.upgrade}, modifier {damage.modifier}");
