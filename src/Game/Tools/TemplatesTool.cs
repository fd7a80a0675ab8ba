using System;
using System.Collections.Generic;

namespace Assets.Game.Tools
{
    /// <summary>
    /// Grids of [column, row] for BallContainer's glass and dark rows; a 1 marks a cell.
    /// </summary>
    public static class TemplatesTool
    {
        private const int ColumnCount = 7;

        /// <summary>
        /// One row with maxBlackBallsCount cells spread evenly over the seven columns: 1 gives the
        /// middle column, 3 gives columns 1, 3 and 5, 7 fills the row. The template's first row
        /// always falls on a seven-ball row, so every column is used. It depends on the count only,
        /// so a restored game gets the same row.
        /// </summary>
        public static byte[,] GetBlackTemplate(int maxBlackBallsCount)
        {
            var template = new byte[ColumnCount, 1];
            for (int i = 0; i < maxBlackBallsCount; i++)
            {
                template[(2 * i + 1) * ColumnCount / (2 * maxBlackBallsCount), 0] = 1;
            }
            return template;
        }

        /// <summary>
        /// A scheme of Levels/Templates and one template of it, both picked by a generator seeded
        /// with the level index, so a level always gets the same glass.
        /// </summary>
        public static byte[,] GetGlassTemplates(int levelIndex)
        {
            List<List<byte[,]>> schemes = GamePrefs.ReadTemplates();
            var random = new Random(levelIndex);
            List<byte[,]> scheme = schemes[random.Next(0, schemes.Count)];
            return scheme[random.Next(0, scheme.Count)];
        }
    }
}
