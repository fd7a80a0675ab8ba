// Stand-in for Google Play Games (service, not rebuilt): sign-in succeeds at once; one saved-game snapshot is kept as bytes in a local file; a leaderboard is "shown" as a console line. No network.
using System;
using System.IO;

namespace GooglePlayGames
{
    /// <summary>
    /// The snapshot file is named by the environment variable GAME_CLOUD_FILE, else "cloud.dat" in
    /// the working folder; the variable is read on every call.
    /// </summary>
    public static class PlayGamesService
    {
        private const string FileVariable = "GAME_CLOUD_FILE";
        private const string DefaultFileName = "cloud.dat";

        public static bool IsSignedIn { get; private set; }

        public static void SignIn(Action<bool> onSignedIn)
        {
            IsSignedIn = true;
            onSignedIn(true);
        }

        public static void WriteSnapshot(byte[] data)
        {
            File.WriteAllBytes(SnapshotPath(), data);
        }

        /// <summary>The stored snapshot, or an empty array when none was written.</summary>
        public static byte[] ReadSnapshot()
        {
            string path = SnapshotPath();
            return File.Exists(path) ? File.ReadAllBytes(path) : new byte[0];
        }

        /// <summary>Submits score to the board and shows it: one console line.</summary>
        public static void ShowLeaderboard(string board, long score)
        {
            Console.WriteLine("[PlayGames] leaderboard " + board + " score=" + score);
        }

        private static string SnapshotPath()
        {
            string path = Environment.GetEnvironmentVariable(FileVariable);
            return string.IsNullOrEmpty(path) ? Path.Combine(Directory.GetCurrentDirectory(), DefaultFileName) : path;
        }
    }
}
