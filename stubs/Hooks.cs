// Stand-in for the game's hook points: each is called by the stand-in game function of the same name.
using MioGame;

namespace On.MioGame
{
    public static unsafe class On_Game
    {
        public static class fixed_update
        {
            public delegate void Hook(Game* __this);
            public static Hook Prefix;
        }
    }
}

namespace On.MioGame.GlobalFunctions
{
    public static unsafe class game
    {
        public static class On_mio
        {
            public static class compute_slash_damage
            {
                public delegate void Hook(Damage* retBuffer, Mio* mio, Mio.Slash.Attack* atk);
                public static Hook Suffix;
            }

            public static class compute_hook_slash_damage
            {
                public delegate void Hook(Damage* retBuffer, Mio* mio, bool perfect);
                public static Hook Suffix;
            }

            public static class mio_compute_damage
            {
                public delegate void Hook(Damage* retBuffer, Mio* mio, Mio.Slash.Attack_damage atk);
                public static Hook Suffix;
            }
        }
    }
}
