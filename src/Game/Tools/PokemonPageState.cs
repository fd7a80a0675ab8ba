namespace Assets.Game.Tools
{
    /// <summary>
    /// States of a creature page, stored as ints in prefs "PageTaked_n" (PokemonTool.GetPageState
    /// and SetPageState). Fail is 0, the state of a page never stored.
    /// </summary>
    public static class PokemonPageState
    {
        public const int Fail = 0;
        public const int Unlock = 1;
        public const int Opened = 2;
    }
}
