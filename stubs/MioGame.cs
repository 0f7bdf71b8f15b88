// Stand-in for the game: Mio's state, and the damage functions (plain formulas) and frame update that mods hook.
namespace MioGame
{
    public struct Damage
    {
        public float @base, upgrade, modifier;
    }

    public struct Flag
    {
        public bool _value;
    }

    public struct Mio
    {
        public Slash slash;
        public Debug debug;
        public int attack_upgrades;

        public struct Slash
        {
            public Flag active;
            public Berserker berserker;

            public enum Attack_damage { SLASH, STRIDER_SPEAR }

            public struct Attack { }

            public struct Berserker
            {
                public Flag ult_charged;
                public bool consume_ult_next_frame;
            }
        }

        public struct Debug
        {
            public bool log_damage_info;
        }
    }

    public unsafe struct Game
    {
        public Mio mio;

        public static void fixed_update(Game* game)
        {
            On.MioGame.On_Game.fixed_update.Prefix?.Invoke(game);
            ref var berserker = ref game->mio.slash.berserker;
            if (berserker.consume_ult_next_frame)
            {
                berserker.ult_charged._value = false;
                berserker.consume_ult_next_frame = false;
            }
        }
    }
}

namespace MioGame.GlobalFunctions
{
    public static unsafe class game
    {
        public static class mio
        {
            public static Damage compute_slash_damage(Mio* mio, Mio.Slash.Attack* atk)
            {
                var damage = Build(mio, 1);
                On.MioGame.GlobalFunctions.game.On_mio.compute_slash_damage.Suffix?.Invoke(&damage, mio, atk);
                return Hit(mio, damage);
            }

            public static Damage compute_hook_slash_damage(Mio* mio, bool perfect)
            {
                var damage = Build(mio, perfect ? 1.5f : 1);
                On.MioGame.GlobalFunctions.game.On_mio.compute_hook_slash_damage.Suffix?.Invoke(&damage, mio, perfect);
                return Hit(mio, damage);
            }

            public static Damage mio_compute_damage(Mio* mio, Mio.Slash.Attack_damage atk)
            {
                var damage = Build(mio, 1);
                On.MioGame.GlobalFunctions.game.On_mio.mio_compute_damage.Suffix?.Invoke(&damage, mio, atk);
                return Hit(mio, damage);
            }

            private static Damage Build(Mio* mio, float modifier) =>
                new Damage { @base = 10, upgrade = 20 * mio->attack_upgrades, modifier = modifier };

            private static Damage Hit(Mio* mio, Damage damage)
            {
                if (mio->debug.log_damage_info)
                    Console.WriteLine($"Damage number: {(damage.@base + damage.upgrade) * damage.modifier}");
                return damage;
            }
        }
    }
}
