/*
 * Turns a SaveGameInfo into a byte array with BinaryWriter: scalars go out in a fixed order, lists
 * go through WriteAll with a count prefix, and the nested random-state and ball records use their
 * own writers. Enums are cut to single bytes and vectors are split into float components, so the
 * bytes carry no field names or version marker, and a reader depends purely on position.
 */
using Assets.Game.Contracts.Serialize;
using System;
using System.Collections.Generic;
using System.IO;

namespace Assets.Game.Tools
{
    public static class SerializeTool
    {
        /// <summary>
        /// Writes the fields in the order DeserializeTool reads them, byte for byte; the two must
        /// change together or every existing save breaks.
        /// </summary>
        public static byte[] SerializeSaveGame(SaveGameInfo info)
        {
            // ToArray is taken inside both usings, before the writer is disposed and closes the
            // stream.
            using (MemoryStream stream = new MemoryStream())
            {
                using (BinaryWriter writer = new BinaryWriter(stream))
                {
                    writer.Write(info.LevelIndex);
                    writer.Write(info.CurrentYPosition);
                    WriteAll(writer, info.PrevLine, (w, value) => w.Write(value));
                    WriteAll(writer, info.PrevTypes, (w, value) => w.Write(value));
                    WriteAll(writer, info.Randoms, SerializeRandomInfo);
                    writer.Write(info.IsSeven);
                    writer.Write(info.BlackBallsCount);
                    writer.Write(info.MaxBlackBallsCount);
                    writer.Write(info.MaxLineCount);
                    writer.Write(info.LineIndex);
                    // Vector3 has no BinaryWriter overload, so each component goes out as its own
                    // 4-byte float.
                    writer.Write(info.CameraPosition.x);
                    writer.Write(info.CameraPosition.y);
                    writer.Write(info.CameraPosition.z);
                    WriteAll(writer, info.TypesExists, (w, value) => w.Write(value));
                    WriteAll(writer, info.Balls, SerializeBallInfo);
                    writer.Write(info.Count);
                    writer.Write(info.GameCount);
                    writer.Write(info.MaxScore);
                    writer.Write(info.IsFromLevels);
                    writer.Write(info.BallCount);
                    writer.Write(info.MaxBallCount);
                    writer.Write(info.Score);
                    writer.Write(info.Seconds);
                    writer.Write(info.MaxSeconds);
                    writer.Write(info.IsAdditionalTime);
                    WriteAll(writer, info.Queue, (w, value) => w.Write(value));
                    writer.Write(info.ForceMax);
                    writer.Write(info.BallMax);
                    writer.Write(info.ForceCount);
                    writer.Write(info.SelectedBall);
                    writer.Write(info.IsBallReady);
                    writer.Write(info.SwitchCount);
                    // Flush pushes any bytes the writer still holds into the stream before ToArray
                    // copies its contents.
                    writer.Flush();
                    return stream.ToArray();
                }
            }
        }

        /// <summary>
        /// A 0 byte stands for null; otherwise a 1 byte, then the fields with the nested
        /// GameRandom written the same way before TypeCount.
        /// </summary>
        private static void SerializeRandomInfo(BinaryWriter writer, RandomInfo info)
        {
            // The recursion through GameRandom stops at the first null, which writes only the 0
            // byte; a chain of two records therefore takes three presence bytes.
            if (info == null)
            {
                writer.Write((byte)0);
                return;
            }
            writer.Write((byte)1);
            // The state is written as a single byte, so it keeps only values 0 to 255.
            writer.Write((byte)info.State);
            SerializeRandomInfo(writer, info.GameRandom);
            writer.Write(info.TypeCount);
            writer.Write(info.Seed);
            writer.Write(info.NextCount);
        }

        private static void SerializeBallInfo(BinaryWriter writer, BallInfo info)
        {
            // LayerType, State and SpecState each take one byte, like RandomInfo.State.
            writer.Write((byte)info.LayerType);
            writer.Write(info.IsKinematic);
            writer.Write(info.IsRbKinematic);
            writer.Write(info.Position.x);
            writer.Write(info.Position.y);
            writer.Write(info.Position.z);
            writer.Write(info.Velocity.x);
            writer.Write(info.Velocity.y);
            writer.Write(info.Velocity.z);
            writer.Write(info.IsBombChecked);
            writer.Write(info.Id);
            writer.Write(info.TypeId);
            writer.Write((byte)info.State);
            writer.Write((byte)info.SpecState);
            writer.Write(info.IsFromQueue);
            writer.Write(info.IsDeadAsElectro);
            // Only two components of CurrentDirection are written, unlike the three of Position
            // and Velocity.
            writer.Write(info.CurrentDirection.x);
            writer.Write(info.CurrentDirection.y);
            writer.Write(info.IsForseSpecBall);
        }

        /// <summary>
        /// A null list is written as the count -1, so it reads back as null rather than empty.
        /// </summary>
        private static void WriteAll<T>(BinaryWriter writer, List<T> list, Action<BinaryWriter, T> write)
        {
            if (list == null)
            {
                writer.Write(-1);
                return;
            }
            // The count goes out as a 4-byte int before the items, so a reader knows how many
            // records follow; an empty list writes just the 0.
            writer.Write(list.Count);
            for (int i = 0; i < list.Count; i++)
            {
                write(writer, list[i]);
            }
        }
    }
}
