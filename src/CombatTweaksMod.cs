/*
 * Adjusts combat damage and the berserker ultimate for a game mod. Initialize attaches suffix
 * handlers to three damage computations and a prefix to the game's fixed update, then registers
 * the menu options that those handlers read on every call. Damage suffixes scale the returned
 * Damage in place by a percentage option divided by 100. The fixed-update prefix can clear a
 * pending ult consumption and copies the logging toggle into the game's debug state. Each option
 * read falls back to its default through null-conditional access, so a handler that runs before
 * the options exist leaves damage and state unchanged.
 */
using MioGame;
using MioModdingApi;
using MioModLoader;

namespace CombatTweaks
{
    public class CombatTweaksMod : Mod
    {
        private static ModMenuPage modPage;
        private NumberOption slash_multiplier_option;
        private NumberOption shairpin_multiplier_option;
        private NumberOption crit_multiplier_option;
        private NumberOption spear_multiplier_option;

        private ToggleOption strider_dmg_toggle; 
        private ToggleOption wildcat_cancel_fix;
        private ToggleOption log_damage_info;

        public override void Initialize()
        {
            // Hooks go in before options are registered; the null fallbacks in every handler cover
            // the gap between the two calls.
            Hooks();
            ConnectMenus();
        }

        public unsafe void Hooks()
        {
            On.MioGame.GlobalFunctions.game.On_mio.compute_slash_damage.Suffix += Compute_slash_damage_suffix;
            On.MioGame.GlobalFunctions.game.On_mio.compute_hook_slash_damage.Suffix += Compute_hook_slash_damage_suffix;
            On.MioGame.GlobalFunctions.game.On_mio.mio_compute_damage.Suffix += Mio_compute_damage_suffix;
            On.MioGame.On_Game.fixed_update.Prefix += Fixed_update_Prefix;

            LogMessage("Connected hooks");
        }

        public void ConnectMenus()
        {
            modPage = ModMenu.RegisterMod(this, "Combat Tweaks", "Combat Tweaks Mod Options");

            // Percentage options in steps of 10: a value of 10 to 200 becomes a factor of 0.1 to
            // 2.0 in the handlers.
            slash_multiplier_option = modPage.RegisterNumber(
                "slash_multiplier",
                "Slash Damage Multiplier",
                minValue: 10,
                maxValue: 200,
                step: 10,
                defaultValue: 100,
                description: "% Multiplier to apply to slash damage",
                "{0}"
            );
            shairpin_multiplier_option = modPage.RegisterNumber(
                "shairpin_multiplier",
                "Sharpened Hairpin Damage Multiplier",
                minValue: 10,
                maxValue: 200,
                step: 10,
                defaultValue: 100,
                description: "% Multiplier to apply to sharpened Hairpin damage",
                "{0}"
            );
            // Unlike the others, this value is added to the crit modifier after its built-in 0.5
            // bonus is removed.
            crit_multiplier_option = modPage.RegisterNumber(
                "crit_multiplier",
                "Sharpened Hairpin crit multiplier",
                minValue: 0,
                maxValue: 100,
                step: 10,
                defaultValue: 50,
                description: "% Multiplier to damage of Sharpened Hairpin crits",
                "{0}"
            );
            spear_multiplier_option = modPage.RegisterNumber(
                "spear_multiplier",
                "Strider spear multiplier",
                minValue: 10,
                maxValue: 200,
                step: 10,
                defaultValue: 100,
                description: "% Multiplier to damage of Strider spear",
                "{0}"
            );

            strider_dmg_toggle = modPage.RegisterToggle(
                "strider_dmg_toggle",
                "Strider Damage fix",
                false,
                "Makes strider spear do the correct amount of damage at 5 attack upgrades"
            );
            wildcat_cancel_fix = modPage.RegisterToggle(
                "wildcat_cancel_fix",
                "Wildcat fix",
                false,
                "Fixes the Wildcat buff being ended by non-slash sources of damage"
            );
            log_damage_info = modPage.RegisterToggle(
                 "log_damage_info",
                "Damage numbers",
                false,
                "Display damage numbers"
            );

            LogMessage("Registered options");
        }

        /// <summary>
        /// Scales only the base and upgrade parts; modifier is untouched. For example, with a
        /// factor of 0.5, base 20 and upgrade 170 become 10 and 85.
        /// </summary>
        private unsafe void Nerf(Damage* retBuffer, float nerf_mult)
        {
            retBuffer->@base *= nerf_mult;
            retBuffer->upgrade *= nerf_mult;
        }

        public unsafe void Mio_compute_damage_suffix(Damage* retBuffer, Mio* mio, Mio.Slash.Attack_damage atk)
        {
            // Give strider its correct location at 5 atk, therefore correct damage
            if ((strider_dmg_toggle?.Value ?? false) && (atk == Mio.Slash.Attack_damage.STRIDER_SPEAR) && retBuffer->upgrade == 100)
            {
                // Only an upgrade of exactly 100 is rewritten. Because this runs before the spear
                // multiplier below, a 50% setting turns the 170 into 85.
                retBuffer->upgrade = 170;
            }

            if ((spear_multiplier_option?.Value ?? 100) != 100 && atk == Mio.Slash.Attack_damage.STRIDER_SPEAR)
            {
                Nerf(retBuffer, (spear_multiplier_option?.Value ?? 100) / 100.0f);
            }
        }

        public unsafe void Compute_slash_damage_suffix(Damage* retBuffer, Mio* mio, Mio.Slash.Attack* atk)
        {
            // At exactly 100%, the damage is left as computed and no float work is done.
            if ((slash_multiplier_option?.Value ?? 100) == 100)
                return;

            float nerf_mult = (slash_multiplier_option?.Value ?? 100) / 100.0f;
            Nerf(retBuffer, nerf_mult);
        }

        public unsafe void Compute_hook_slash_damage_suffix(Damage* retBuffer, Mio* mio, bool perfect)
        {
            // Modification of bullet damage
            if ((shairpin_multiplier_option?.Value ?? 100) != 100)
            {
                float nerf_mult = (shairpin_multiplier_option?.Value ?? 100) / 100.0f;
                Nerf(retBuffer, nerf_mult);
            }

            // Crit additional damage
            if ((crit_multiplier_option?.Value ?? 50) != 50)
            {
                // A modifier of 1.5 or more is treated as a crit. With the option at 100, the
                // modifier goes 1.5 → 1.0 → 2.0; at 0 it drops to 1.0. The earlier scaling does
                // not affect this test, since Nerf never touches modifier.
                if (retBuffer->modifier >= 1.5) // Crit
                {
                    retBuffer->modifier -= 0.5f;
                    retBuffer->modifier += (crit_multiplier_option?.Value ?? 50) / 100.0f;
                }
            }
        }

        // Fixes wildcat disabling if the Mio gets damaged
        private unsafe void Fixed_update_Prefix(Game* __this)
        {
            // Snapshots are taken before the game's own fixed update runs, so they show the state
            // that update is about to act on.
            bool ult_charged = __this->mio.slash.berserker.ult_charged._value;
            bool consume_ult_next_frame = __this->mio.slash.berserker.consume_ult_next_frame;
            bool slash_active = __this->mio.slash.active._value;
            
            // If we are in wildcat (ult), and stop slashing, but the game is telling us to cancel wildcat
            // Except damage can also call this
            // So we should instead cancel the stopping condition if it shouldn't, fixing this entirely
            if ((wildcat_cancel_fix?.Value ?? false) && !slash_active && ult_charged && consume_ult_next_frame)
            {
                // Clearing the flag keeps the ult active this frame. It applies only while not
                // slashing with the ult charged, which is the case where damage, not slashing,
                // requested the end.
                __this->mio.slash.berserker.consume_ult_next_frame = false;
            }

            // Written on every fixed update, so changing the toggle in the menu takes effect on
            // the next frame.
            __this->mio.debug.log_damage_info = log_damage_info?.Value ?? false;
        }
    }
}
