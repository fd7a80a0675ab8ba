/*
 * Rebuilds a SaveGameInfo from a byte array by reading every field with a BinaryReader in one
 * fixed order. The bytes must have been written in exactly this order and with the same types,
 * because reordering, removing or adding a field shifts every read after it. Lists are prefixed
 * with an Int32 count, and -1 means null. Each random record is prefixed with a presence byte and
 * may hold another random record nested inside it. Running out of bytes makes the reader throw
 * EndOfStreamException, so no partial object is returned.
 */
using Assets.Game.Contracts.Serialize;
using Assets.Game.Enums;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Assets.Game.Tools
{
    public static class DeserializeTool
    {
        public static SaveGameInfo DeserializeSaveGame(byte[] bytes)
        {
            SaveGameInfo info = new SaveGameInfo();
            using (MemoryStream stream = new MemoryStream(bytes))
            {
                stream.Position = 0L;
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    info.LevelIndex = reader.ReadInt32();
                    info.CurrentYPosition = reader.ReadSingle();
                    info.PrevLine = ReadAllInt(reader);
                    info.PrevTypes = ReadAllInt(reader);
                    info.Randoms = ReadAllRandom(reader);
                    info.IsSeven = reader.ReadBoolean();
                    info.BlackBallsCount = reader.ReadInt32();
                    info.MaxBlackBallsCount = reader.ReadInt32();
                    info.MaxLineCount = reader.ReadInt32();
                    info.LineIndex = reader.ReadInt32();
                    // Each vector is stored as consecutive x, y and z singles.
                    info.CameraPosition = new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
                    info.TypesExists = ReadAllBool(reader);
                    info.Balls = ReadAllBall(reader);
                    info.Count = reader.ReadInt32();
                    info.GameCount = reader.ReadInt32();
                    info.MaxScore = reader.ReadSingle();
                    info.IsFromLevels = reader.ReadBoolean();
                    info.BallCount = reader.ReadInt32();
                    info.MaxBallCount = reader.ReadInt32();
                    info.Score = reader.ReadSingle();
                    info.Seconds = reader.ReadInt32();
                    info.MaxSeconds = reader.ReadInt32();
                    info.IsAdditionalTime = reader.ReadBoolean();
                    info.Queue = ReadAllInt(reader);
                    // ForceMax is raised to at least 5 on load: a stored 3 becomes 5, while a
                    // stored 8 stays 8.
                    info.ForceMax = Mathf.Max(5, reader.ReadInt32());
                    info.BallMax = reader.ReadInt32();
                    info.ForceCount = reader.ReadInt32();
                    info.SelectedBall = reader.ReadInt32();
                    info.IsBallReady = reader.ReadBoolean();
                    info.SwitchCount = reader.ReadInt32();
                    // Returning inside both using blocks still disposes the reader and the stream.
                    return info;
                }
            }
        }

        /// <summary>
        /// A presence byte of 0 means null, and any other value means a record follows. The nested
        /// GameRandom is read right after State and before TypeCount, so a nested record's bytes
        /// sit between those fields and the chain ends at the first 0 byte.
        /// </summary>
        private static RandomInfo DeserializeRandomInfo(BinaryReader reader)
        {
            if (reader.ReadByte() == 0)
            {
                return null;
            }
            return new RandomInfo
            {
                State = (BallState)reader.ReadByte(),
                GameRandom = DeserializeRandomInfo(reader),
                TypeCount = reader.ReadInt32(),
                Seed = reader.ReadInt32(),
                NextCount = reader.ReadInt32()
            };
        }

        /// <summary>
        /// The fields must be read in this exact order. The enum fields are single bytes cast
        /// without any range check, so an out-of-range byte gives an undefined enum value instead
        /// of an error.
        /// </summary>
        private static BallInfo DeserializeBallInfo(BinaryReader reader)
        {
            return new BallInfo
            {
                LayerType = (LayerType)reader.ReadByte(),
                IsKinematic = reader.ReadBoolean(),
                IsRbKinematic = reader.ReadBoolean(),
                Position = new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle()),
                Velocity = new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle()),
                IsBombChecked = reader.ReadBoolean(),
                Id = reader.ReadInt32(),
                TypeId = reader.ReadInt32(),
                State = (BallState)reader.ReadByte(),
                SpecState = (SpecState)reader.ReadByte(),
                IsFromQueue = reader.ReadBoolean(),
                IsDeadAsElectro = reader.ReadBoolean(),
                CurrentDirection = new Vector2(reader.ReadSingle(), reader.ReadSingle()),
                IsForseSpecBall = reader.ReadBoolean()
            };
        }

        private static List<BallInfo> ReadAllBall(BinaryReader reader)
        {
            // A count of -1 gives null and 0 gives an empty list. Any other negative count also
            // gives an empty list, because the loop never runs.
            int count = reader.ReadInt32();
            if (count == -1)
            {
                return null;
            }
            List<BallInfo> list = new List<BallInfo>();
            for (int i = 0; i < count; i++)
            {
                list.Add(DeserializeBallInfo(reader));
            }
            return list;
        }

        private static List<RandomInfo> ReadAllRandom(BinaryReader reader)
        {
            // The count uses the same convention as ReadAllBall. Entries may be null when their
            // presence byte is 0.
            int count = reader.ReadInt32();
            if (count == -1)
            {
                return null;
            }
            List<RandomInfo> list = new List<RandomInfo>();
            for (int i = 0; i < count; i++)
            {
                list.Add(DeserializeRandomInfo(reader));
            }
            return list;
        }

        private static List<bool> ReadAllBool(BinaryReader reader)
        {
            // The count uses the same -1-means-null convention, and each element is one byte read
            // as a bool.
            int count = reader.ReadInt32();
            if (count == -1)
            {
                return null;
            }
            List<bool> list = new List<bool>();
            for (int i = 0; i < count; i++)
            {
                list.Add(reader.ReadBoolean());
            }
            return list;
        }

        private static List<int> ReadAllInt(BinaryReader reader)
        {
            // The count uses the same -1-means-null convention, and each element is a four-byte
            // Int32.
            int count = reader.ReadInt32();
            if (count == -1)
            {
                return null;
            }
            List<int> list = new List<int>();
            for (int i = 0; i < count; i++)
            {
                list.Add(reader.ReadInt32());
            }
            return list;
        }
    }
}
