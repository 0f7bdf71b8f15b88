using MioGame;
using MioGame.GlobalFunctions;
using MioModdingApi;
using Xunit;
using static MioGame.Mio.Slash.Attack_damage;

namespace CombatTweaks.Tests
{
    // The hooks and the menu are static, as in the game: the mod is loaded once.
    public unsafe class CombatTweaksModTests
    {
        private static readonly Dictionary<string, string> Defaults = new()
        {
            ["slash_multiplier"] = "100", ["shairpin_multiplier"] = "100", ["crit_multiplier"] = "50", ["spear_multiplier"] = "100",
            ["strider_dmg_toggle"] = "False", ["wildcat_cancel_fix"] = "False", ["log_damage_info"] = "False",
        };
        private static readonly ModMenuPage Page = Load();
        /// <summary>
        /// These texts are captured once, right after Initialize. Static initializers run before
        /// the first constructor resets anything, so this holds what the mod itself registered.
        /// </summary>
        private static readonly Dictionary<string, string> Registered = Page.Options.ToDictionary(o => o.Key, o => o.Value.Text);

        /// <summary>
        /// xUnit builds a new instance for every test, so this runs before each one and undoes
        /// options that an earlier test changed.
        /// </summary>
        public CombatTweaksModTests()
        {
            foreach (var (id, value) in Defaults)
                Set(id, value);
        }

        private static ModMenuPage Load()
        {
            var mod = new CombatTweaksMod();
            mod.Initialize();
            return ModMenu.Pages[mod];
        }

        /// <summary>
        /// Writing goes through Text, so numbers pass through int.Parse and toggles through
        /// bool.Parse, which accepts "true" in any letter case. An id that was never registered
        /// throws KeyNotFoundException.
        /// </summary>
        private static void Set(string id, string value) => Page.Options[id].Text = value;

        private static (float, float, float) Slash()
        {
            Mio mio = new() { attack_upgrades = 5 };
            Mio.Slash.Attack attack = new();
            return Parts(game.mio.compute_slash_damage(&mio, &attack));
        }

        private static (float, float, float) HookSlash(bool perfect)
        {
            Mio mio = new() { attack_upgrades = 5 };
            return Parts(game.mio.compute_hook_slash_damage(&mio, perfect));
        }

        private static (float, float, float) Compute(Mio.Slash.Attack_damage atk, int upgrades = 5)
        {
            Mio mio = new() { attack_upgrades = upgrades };
            return Parts(game.mio.mio_compute_damage(&mio, atk));
        }

        private static (float, float, float) Parts(Damage d) => (d.@base, d.upgrade, d.modifier);

        // A hit in wildcat, then one frame: is wildcat still on?
        private static bool WildcatAfterHit(bool slashing)
        {
            Game state = new();
            state.mio.slash.active._value = slashing;
            state.mio.slash.berserker.ult_charged._value = true;
            state.mio.slash.berserker.consume_ult_next_frame = true;
            Game.fixed_update(&state);
            return state.mio.slash.berserker.ult_charged._value;
        }

        [Fact]
        public void Initialize_registers_the_page_at_defaults_and_leaves_damage_alone()
        {
            Assert.Equal("Combat Tweaks", Page.Name);
            Assert.Equal(Defaults, Registered);
            Assert.Equal((10f, 100f, 1f), Slash());
            Assert.Equal((10f, 100f, 1.5f), HookSlash(true));
            Assert.Equal((10f, 100f, 1f), Compute(STRIDER_SPEAR));
        }

        [Fact]
        public void Slash_and_hairpin_multipliers_scale_base_and_upgrade_of_their_own_attack()
        {
            Set("slash_multiplier", "50");
            Assert.Equal((5f, 50f, 1f), Slash());
            // A non-perfect hook slash is unchanged by the slash multiplier.
            Assert.Equal((10f, 100f, 1f), HookSlash(false));
            Set("shairpin_multiplier", "150");
            Assert.Equal((15f, 150f, 1.5f), HookSlash(true));
        }

        [Fact]
        public void Crit_multiplier_replaces_the_crit_bonus_only()
        {
            Set("crit_multiplier", "30");
            // Compared with a tolerance because the modifier is a float. At 30 the expected
            // perfect modifier is 1.3, where the default 50 gave 1.5.
            Assert.Equal(1.3f, HookSlash(true).Item3, 0.0001f);
            Assert.Equal(1f, HookSlash(false).Item3);
        }

        [Fact]
        public void Strider_fix_and_spear_multiplier_change_the_strider_spear_only()
        {
            Set("spear_multiplier", "50");
            Assert.Equal((5f, 50f, 1f), Compute(STRIDER_SPEAR));
            Assert.Equal((10f, 100f, 1f), Compute(SLASH));
            // With the strider fix on, the expected upgrade part is 85 at 5 upgrades and 40 at 4
            // upgrades with spear at 50. It is 170 at 5 upgrades once spear is back at 100.
            Set("strider_dmg_toggle", "true");
            Assert.Equal(85f, Compute(STRIDER_SPEAR).Item2);
            Assert.Equal(40f, Compute(STRIDER_SPEAR, upgrades: 4).Item2);
            Set("spear_multiplier", "100");
            Assert.Equal(170f, Compute(STRIDER_SPEAR).Item2);
        }

        [Fact]
        public void Wildcat_fix_keeps_wildcat_after_a_hit_while_not_slashing()
        {
            // Without the fix, the frame update drops wildcat even when Mio is not slashing.
            Assert.False(WildcatAfterHit(slashing: false));
            Set("wildcat_cancel_fix", "true");
            Assert.True(WildcatAfterHit(slashing: false));
            Assert.False(WildcatAfterHit(slashing: true));
        }

        [Fact]
        public void Fixed_update_copies_the_damage_numbers_toggle_both_ways()
        {
            Game state = new();
            Set("log_damage_info", "true");
            Game.fixed_update(&state);
            Assert.True(state.mio.debug.log_damage_info);
            Set("log_damage_info", "false");
            Game.fixed_update(&state);
            Assert.False(state.mio.debug.log_damage_info);
        }
    }
}
