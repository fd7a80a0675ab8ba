using Assets.Game.Contracts.Serialize;
using Assets.Game.Enums;
using Assets.Game.Quests;
using Assets.Game.Tools;
using Assets.GameIntegration.Serialization;
using GooglePlayGames;
using System;
using UnityEngine;

namespace Assets.Helpers
{
    /// <summary>
    /// Google Play Games wrapper: leaderboards and one cloud saved game, a CloudInfo serialized with
    /// SerializeHelper. Every call signs in first if needed; the sign-in is reported to Firebase.
    /// </summary>
    public static class GooglePlayServicesHelper
    {
        /// <summary>
        /// Submits the board's score and shows the board. Points is the quest points total that
        /// QuestScore counts up.
        /// </summary>
        public static void ShowLeaderboards(LeaderBoardType type)
        {
            SignIn();
            PlayGamesService.ShowLeaderboard(type.ToString(), GetScore(type));
        }

        /// <summary>
        /// Loads the cloud snapshot and applies it over the local progress. ApplyCloudInfo refuses
        /// a snapshot of another version by throwing before it changes anything.
        /// </summary>
        public static void ShowSavedGames()
        {
            SignIn();
            byte[] data = PlayGamesService.ReadSnapshot();
            if (data.Length == 0)
            {
                Debug.Log("No saved game in the cloud");
                return;
            }
            CloudInfo.ApplyCloudInfo(SerializeHelper.DeSerializeOne<CloudInfo>(data));
        }

        /// <summary>
        /// Replaces the cloud snapshot with the current progress.
        /// </summary>
        public static void AutoSave()
        {
            SignIn();
            PlayGamesService.WriteSnapshot(SerializeHelper.Serialize(CloudInfo.CreateCloudInfo()));
        }

        private static void SignIn()
        {
            if (PlayGamesService.IsSignedIn)
            {
                return;
            }
            PlayGamesService.SignIn(OnSignedIn);
        }

        private static void OnSignedIn(bool success)
        {
            if (success)
            {
                FirebaseTool.OnLoginGoogleServices();
            }
        }

        private static long GetScore(LeaderBoardType type)
        {
            switch (type)
            {
                case LeaderBoardType.Points:
                    return QuestPrefs.GetQuestsPoints();
                default:
                    throw new NotSupportedException(type.ToString());
            }
        }
    }
}
