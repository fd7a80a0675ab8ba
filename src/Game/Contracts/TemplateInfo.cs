/*
 * Holds a two-dimensional byte template with its line index and ball state. Also declares a small
 * integer vector that truncates Vector3 coordinates.
 */
#region

using Assets.Game.Enums;
using UnityEngine;

#endregion

namespace Assets.Game.Contracts
{
    public class TemplateInfo
    {
        public byte[,] Template;

        public int RowCount
        {
            // Returns the length of the array's second dimension.
            get { return Template.GetLength(1); }
        }

        public int GetCount()
        {
            var result = 0;
            for (int i = 0; i < Template.GetLength(0); i++)
            {
                for (int j = 0; j < Template.GetLength(1); j++)
                {
                    // Only cells equal to 1 are counted.
                    if (Template[i, j] == 1)
                    {
                        result++;
                    }
                }
            }

            return result;
        }

        public int LineIndex;
        public BallState Type;
    }

    public struct Vector2Int
    {
        public static Vector2Int Empty = new Vector2Int();

        /// <summary>
        /// The int casts truncate toward zero. Example: (1.9, -1.9) becomes (1, -1).
        /// </summary>
        public Vector2Int(Vector3 vector)
        {
            X = (int)vector.x;
            Y = (int)vector.y;
        }

        public int X;
        public int Y;

        public bool IsComprare(Vector3 vector)
        {
            // Compares after the same truncation, so (1.2, 3.7) matches a value of (1, 3).
            return X == (int)vector.x && Y == (int)vector.y;
        }
    }
}
