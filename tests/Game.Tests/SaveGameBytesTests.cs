using System.Collections.Generic;
using Assets.Game.Contracts.Serialize;
using Assets.Game.Enums;
using Assets.Game.Tools;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SaveGameBytesTests
    {
        private static SaveGameInfo FullInfo()
        {
            return new SaveGameInfo
            {
                LevelIndex = 41,
                CurrentYPosition = 363.5f,
                PrevLine = new List<int> { 12, -1, 14, 15, -1, 17, 18, -1 },
                PrevTypes = new List<int> { 0, 7, 2, 3, 7, 5, 1, 7 },
                Randoms = new List<RandomInfo>
                {
                    new RandomInfo
                    {
                        State = BallState.Queue,
                        GameRandom = new RandomInfo { State = BallState.Game, TypeCount = 6, Seed = 41, NextCount = 9 },
                        TypeCount = 6,
                        Seed = 41,
                        NextCount = 4
                    },
                    new RandomInfo { State = BallState.Game, TypeCount = 6, Seed = 41, NextCount = 57 },
                },
                IsSeven = true,
                BlackBallsCount = 2,
                MaxBlackBallsCount = 3,
                MaxLineCount = 24,
                LineIndex = 9,
                CameraPosition = new Vector3(0f, 310.25f, -100f),
                Balls = new List<BallInfo>
                {
                    new BallInfo
                    {
                        LayerType = LayerType.Queue,
                        IsKinematic = true,
                        IsRbKinematic = false,
                        Position = new Vector3(-180f, 51.96f, -50f),
                        Velocity = new Vector3(1.5f, -2.25f, 0.5f),
                        IsBombChecked = true,
                        Id = 12,
                        TypeId = 4,
                        State = BallState.Glass,
                        SpecState = SpecState.Electro,
                        IsFromQueue = true,
                        IsDeadAsElectro = true,
                        CurrentDirection = new Vector2(0.6f, -0.8f),
                        IsForseSpecBall = true
                    },
                    new BallInfo { Id = 14, TypeId = 7, State = BallState.Dark, Position = new Vector3(60f, 0f, 0f) },
                },
                Count = 37,
                GameCount = 31,
                MaxScore = 480.5f,
                IsFromLevels = true,
                BallCount = 66,
                MaxBallCount = 90,
                Score = 212.75f,
                Seconds = 48,
                MaxSeconds = 120,
                IsAdditionalTime = true,
                TypesExists = new List<bool> { true, false, true, true, false, true, false },
                Queue = new List<int> { 3, 1, 1, 5 },
                ForceMax = 8,
                BallMax = 4,
                ForceCount = 6,
                SelectedBall = 19,
                IsBallReady = true,
                SwitchCount = 2
            };
        }

        private static void AssertSameRandom(RandomInfo expected, RandomInfo actual)
        {
            if (expected == null)
            {
                Assert.Null(actual);
                return;
            }
            Assert.Equal(expected.State, actual.State);
            Assert.Equal(expected.TypeCount, actual.TypeCount);
            Assert.Equal(expected.Seed, actual.Seed);
            Assert.Equal(expected.NextCount, actual.NextCount);
            AssertSameRandom(expected.GameRandom, actual.GameRandom);
        }

        private static void AssertSameVector(Vector3 expected, Vector3 actual)
        {
            Assert.Equal(new[] { expected.x, expected.y, expected.z }, new[] { actual.x, actual.y, actual.z });
        }

        [Fact]
        public void EveryFieldComesBackFromTheBytes()
        {
            SaveGameInfo info = FullInfo();
            byte[] bytes = SerializeTool.SerializeSaveGame(info);
            SaveGameInfo read = DeserializeTool.DeserializeSaveGame(bytes);

            Assert.Equal(info.LevelIndex, read.LevelIndex);
            Assert.Equal(info.CurrentYPosition, read.CurrentYPosition);
            Assert.Equal(info.PrevLine, read.PrevLine);
            Assert.Equal(info.PrevTypes, read.PrevTypes);
            Assert.Equal(info.Randoms.Count, read.Randoms.Count);
            for (int i = 0; i < info.Randoms.Count; i++)
            {
                AssertSameRandom(info.Randoms[i], read.Randoms[i]);
            }
            Assert.Equal(info.IsSeven, read.IsSeven);
            Assert.Equal(info.BlackBallsCount, read.BlackBallsCount);
            Assert.Equal(info.MaxBlackBallsCount, read.MaxBlackBallsCount);
            Assert.Equal(info.MaxLineCount, read.MaxLineCount);
            Assert.Equal(info.LineIndex, read.LineIndex);
            AssertSameVector(info.CameraPosition, read.CameraPosition);

            Assert.Equal(info.Balls.Count, read.Balls.Count);
            for (int i = 0; i < info.Balls.Count; i++)
            {
                BallInfo expected = info.Balls[i];
                BallInfo actual = read.Balls[i];
                Assert.Equal(expected.LayerType, actual.LayerType);
                Assert.Equal(expected.IsKinematic, actual.IsKinematic);
                Assert.Equal(expected.IsRbKinematic, actual.IsRbKinematic);
                AssertSameVector(expected.Position, actual.Position);
                AssertSameVector(expected.Velocity, actual.Velocity);
                Assert.Equal(expected.IsBombChecked, actual.IsBombChecked);
                Assert.Equal(expected.Id, actual.Id);
                Assert.Equal(expected.TypeId, actual.TypeId);
                Assert.Equal(expected.State, actual.State);
                Assert.Equal(expected.SpecState, actual.SpecState);
                Assert.Equal(expected.IsFromQueue, actual.IsFromQueue);
                Assert.Equal(expected.IsDeadAsElectro, actual.IsDeadAsElectro);
                Assert.Equal(new[] { expected.CurrentDirection.x, expected.CurrentDirection.y }, new[] { actual.CurrentDirection.x, actual.CurrentDirection.y });
                Assert.Equal(expected.IsForseSpecBall, actual.IsForseSpecBall);
            }

            Assert.Equal(info.Count, read.Count);
            Assert.Equal(info.GameCount, read.GameCount);
            Assert.Equal(info.MaxScore, read.MaxScore);
            Assert.Equal(info.IsFromLevels, read.IsFromLevels);
            Assert.Equal(info.BallCount, read.BallCount);
            Assert.Equal(info.MaxBallCount, read.MaxBallCount);
            Assert.Equal(info.Score, read.Score);
            Assert.Equal(info.Seconds, read.Seconds);
            Assert.Equal(info.MaxSeconds, read.MaxSeconds);
            Assert.Equal(info.IsAdditionalTime, read.IsAdditionalTime);
            Assert.Equal(info.TypesExists, read.TypesExists);
            Assert.Equal(info.Queue, read.Queue);
            Assert.Equal(info.ForceMax, read.ForceMax);
            Assert.Equal(info.BallMax, read.BallMax);
            Assert.Equal(info.ForceCount, read.ForceCount);
            Assert.Equal(info.SelectedBall, read.SelectedBall);
            Assert.Equal(info.IsBallReady, read.IsBallReady);
            Assert.Equal(info.SwitchCount, read.SwitchCount);

            // Writing what was read gives the same bytes: nothing is lost or added on the way.
            Assert.Equal(bytes, SerializeTool.SerializeSaveGame(read));
        }

        [Fact]
        public void NullListsAndNullRandomsStayNull()
        {
            SaveGameInfo info = FullInfo();
            info.PrevLine = null;
            info.Balls = null;
            info.TypesExists = null;
            info.Randoms = new List<RandomInfo> { null, new RandomInfo { State = BallState.Game, Seed = 7, TypeCount = 5, NextCount = 1 } };
            info.Queue = new List<int>();

            byte[] bytes = SerializeTool.SerializeSaveGame(info);
            SaveGameInfo read = DeserializeTool.DeserializeSaveGame(bytes);

            Assert.Null(read.PrevLine);
            Assert.Null(read.Balls);
            Assert.Null(read.TypesExists);
            Assert.Empty(read.Queue);
            Assert.Null(read.Randoms[0]);
            AssertSameRandom(info.Randoms[1], read.Randoms[1]);
            // The fields after the nulls are still read at their places.
            Assert.Equal(info.SwitchCount, read.SwitchCount);
            Assert.Equal(bytes, SerializeTool.SerializeSaveGame(read));
        }
    }
}
