/*
 * Shared colors for active pets and for active and inactive ticks.
 */
using Assets.Game.Enums;
using UnityEngine;

namespace Assets.Game.Tools
{
    public static class ColorTool
    {
        public static Color ActivePokemonColor = GlobalTool.ConvertToColor(0, 149, 255);
        public static Color ActiveTickColor = Color.red;
        public static Color NotActiveTickColor = Color.white;
    }
}
