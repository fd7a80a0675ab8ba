/*
 * Holds one level layout as rows of bytes, and reads or writes a flat binary list of levels. In
 * that format each level is a row-count byte followed by that many seven-byte rows. Cells equal to
 * 1 are counted as balls. Any cell equal to 2 marks the level as a glass level.
 */
#region

using System.Collections.Generic;
using System.IO;
using UnityEngine;

#endregion

namespace Assets.Game.Contracts
{
    public class LevelContract
    {
        public List<byte[]> Rows;

        public LevelContract()
        {
        }

        public bool IsEqual(LevelContract other)
        {
            // After the row counts match, each of this level's bytes is compared with the other
            // level's byte at the same place. The other level's rows must be at least as long, or
            // indexing throws.
            if (this.Rows.Count != other.Rows.Count)
                return false;

            for (int i = 0; i < Rows.Count; i++)
            {
                for (int j = 0; j < Rows[i].Length; j++)
                {
                    if (Rows[i][j] != other.Rows[i][j])
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        public static void SaveToResource(List<LevelContract> levels)
        {
            var buffer = new List<byte>();
            foreach (var item in levels)
            {
                // The row count is stored as one byte, so it wraps above 255. Row length is not
                // stored; the reader assumes seven bytes per row.
                buffer.Add((byte)item.Rows.Count);
                foreach (var row in item.Rows)
                {
                    foreach (var bt in row)
                    {
                        buffer.Add(bt);
                    }
                }
            }

            // Writes the buffer to a fixed local file path.
            File.WriteAllBytes("C:\\tmp\\Shema636.bytes", buffer.ToArray());
        }

        public static List<LevelContract> ReadFromResources()
        {
            var result = new List<LevelContract>();
            // Loads the level data from a bundled TextAsset under Resources and reads until the
            // stream ends.
            using (var stream = new MemoryStream(Resources.Load<TextAsset>("Levels/Shema599").bytes))
            {
                int maxRowCount = 0;
                while (stream.Position < stream.Length)
                {
                    var count = stream.ReadByte();
                    if (count > maxRowCount)
                    {
                        maxRowCount = count;
                    }

                    var rows = new List<byte[]>();
                    for (int i = 0; i < count; i++)
                    {
                        // Every row is read as exactly seven bytes. If the data ends mid-row,
                        // ReadByte's -1 end-of-stream value is cast to 255.
                        var row = new byte[7];
                        for (int j = 0; j < 7; j++)
                        {
                            row[j] = (byte)stream.ReadByte();
                        }

                        rows.Add(row);
                    }

                    result.Add(new LevelContract() { Rows = rows });
                }

                stream.Close();
                stream.Dispose();
            }

            return result;
        }

        public int BallCount
        {
            get
            {
                var result = 0;
                for (int i = 0; i < Rows.Count; i++)
                {
                    for (int j = 0; j < Rows[i].Length; j++)
                    {
                        // Only cells equal to 1 count as balls.
                        if (Rows[i][j] == 1)
                        {
                            result++;
                        }
                    }
                }

                return result;
            }
        }
        
        public bool IsGlassLevel()
        {
            for (int i = 0; i < Rows.Count; i++)
            {
                for (int j = 0; j < Rows[i].Length; j++)
                {
                    if (Rows[i][j] == 2)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public override string ToString()
        {
            var result = string.Empty;
            // Each of the seven cells is followed by "0", and every second row starts with an
            // extra "0" to shift it half a step. Example: a row starting 1, 2 prints "1020…".
            bool isOffsetRow = false;
            foreach (var row in Rows)
            {
                if (isOffsetRow)
                {
                    result += "0";
                }

                for (int i = 0; i < 7; i++)
                {
                    result += row[i] + "0";
                }

                result += "\r\n";
                isOffsetRow = !isOffsetRow;
            }

            return result;
        }
    }
}
