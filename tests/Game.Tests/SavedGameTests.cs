/*
 * Checks that an unfinished level is saved when the player leaves it, by Escape, quit or pause,
 * and is resumed when the level is chosen again. Each check compares text snapshots of the field's
 * rows, the launcher with its queue, and the score, all cut from the session's description. Tests
 * that cross a restart work in two parts. The first part, run in isolation, writes the opening
 * snapshot and the played snapshot into game.txt beside the prefs file. The second part, run after
 * a restart, reads them back and compares them with what the level shows. Other cases cover a
 * damaged save, a save taken with an empty queue slot, and whether resuming changes the balls and
 * lines drawn afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Assets.Game.Queue;
using Assets.Game.Tools;
using Xunit;

namespace Game.Tests
{
    public class SavedGameTests
    {
        /// <summary>The prefs key GamePrefs saves the game under.</summary>
        private const string SavedGameKey = "SavedGame_3";

        /// <summary>The field's rows, the launcher with its queue, and the score, as the start shows them.</summary>
        private static List<string> Game(Player player)
        {
            // Every kept line starts with four spaces and a fixed label, so none of them is ever
            // empty. The lines stay in the order Describe gives them, so comparing two lists
            // checks their order too.
            return player.Session.Describe(true)
                .Where(line => line.StartsWith("    row ") || line.StartsWith("    launcher: ") || line.StartsWith("    ScoreText: "))
                .ToList();
        }

        private static List<string> Rows(Player player)
        {
            // Only the field's rows, without the launcher and the score, for checks where those
            // two may differ.
            return Game(player).Where(line => line.StartsWith("    row ")).ToList();
        }

        /// <summary>The colours of the launcher and the queue, without their places.</summary>
        private static string Queue(Player player)
        {
            // Single throws unless exactly one launcher line exists. The regex drops each " at "
            // followed by digits, commas and minus signs, so a ball that only changed place still
            // compares equal.
            return Regex.Replace(Game(player).Single(line => line.StartsWith("    launcher: ")), " at [0-9,-]+", "");
        }

        /// <summary>The colours of the top row, the line laid last.</summary>
        private static string TopRow(Player player)
        {
            // The first row line of the description is taken as the top row. The regex drops its
            // "row y=" label and every "@" position, so only the colours are compared.
            return Regex.Replace(Rows(player)[0], "row y=[0-9-]+|@[0-9-]+", "");
        }

        private static void Shoot(Player player, int x)
        {
            // Press and release at the same point with no drag, always at height 600, so x alone
            // sets where each shot goes.
            player.Do("press " + x + " 600", "release " + x + " 600");
        }

        /// <summary>
        /// Level 1 from the map; two magenta shots at the magenta ball on the left pop a group, a
        /// third one hangs under the field. Returns the opening field.
        /// </summary>
        private static List<string> PlayAFewShots(Player player)
        {
            player.Do("click LevelsFrame/PlayButton");
            // Taken before any wait or shot, this is the field exactly as the level opens. The
            // damaged-save test later compares a fresh start against it.
            List<string> fresh = Rows(player);
            player.Wait(0.5f);
            // The press at 300,300, the drag and the release at 60,600 make one aimed shot; the
            // same gesture is repeated after a 0.6 second wait.
            player.Do("press 300 300", "drag 60 600", "release 60 600");
            player.Wait(0.6f);
            player.Do("press 300 300", "drag 60 600", "release 60 600");
            player.Do("press 300 300", "drag 300 700", "release 300 700");
            player.Wait(1);
            // The score has left 0/150, which proves at least one group popped before the snapshot
            // is taken.
            Assert.DoesNotContain("    ScoreText: 0/150", Game(player));
            return fresh;
        }

        [Fact]
        public void EscapeSavesTheGameAndChoosingTheLevelAgainResumesIt()
        {
            Isolated.Run(typeof(SavedGameTests), nameof(EscapeAndChooseTheLevelAgain));
        }

        private static void EscapeAndChooseTheLevelAgain()
        {
            var player = Player.AtLevelMap();
            PlayAFewShots(player);
            // Snapshot taken before Escape. The resumed game must match it line for line.
            List<string> played = Game(player);

            player.Do("key Escape");
            Assert.Equal("screen: SplashFrame", player.Screen);
            player.Do("click SplashFrame/PlayButton", "click LevelsFrame/PlayButton");
            Assert.Equal("screen: GameFrame", player.Screen);
            Assert.Equal(played, Game(player));
            // After one more second the game must still be unchanged, so nothing keeps moving or
            // gets added while the resumed game sits idle.
            player.Wait(1);
            Assert.Equal(played, Game(player));
            player.NoErrors();
        }

        [Fact]
        public void SaveWithAnEmptyQueueSlotResumesWithAFullQueue()
        {
            Isolated.Run(typeof(SavedGameTests), nameof(EscapeWithAnEmptyQueueSlot));
        }

        /// <summary>The game is saved while a queue slot is empty, as a colour's removal leaves it.</summary>
        private static void EscapeWithAnEmptyQueueSlot()
        {
            var player = Player.AtLevelMap();
            player.Do("click LevelsFrame/PlayButton");
            player.Wait(1);
            // The queue slot is emptied straight on the board's list, without going through play.
            QueueBoard.Instanse._queue[1] = null;
            player.Do("key Escape", "click SplashFrame/PlayButton", "click LevelsFrame/PlayButton");
            player.Wait(1);
            // Every queue slot holds a ball again after the resume, including the one emptied
            // before the save.
            Assert.Equal(QueueBoard.QueueCount, QueueBoard.Instanse._queue.Count(ball => ball != null));
            player.NoErrors();
        }

        private static void PlayAndQuit()
        {
            PlayAndLeave("quit");
        }

        /// <summary>The app goes to the background and is then closed without quitting.</summary>
        private static void PlayAndPause()
        {
            PlayAndLeave("pause");
        }

        /// <summary>
        /// A new player's first game: the opening field and the game after a few shots go into
        /// game.txt beside the prefs file, then the player leaves with the command.
        /// </summary>
        private static void PlayAndLeave(string command)
        {
            var player = Player.AtLevelMap();
            List<string> fresh = PlayAFewShots(player);
            List<string> played = Game(player);
            // The command is "quit" or "pause"; the snapshots below are written only after it has
            // run.
            player.Do(command);
            // The fresh lines, one empty line, then the played lines. The empty line can only be
            // the separator, because no snapshot line is empty.
            File.WriteAllLines(Path.Combine(Path.GetDirectoryName(Environment.GetEnvironmentVariable("GAME_PREFS_FILE")), "game.txt"),
                fresh.Concat(new[] { "" }).Concat(played));
        }

        private static Player StartAgainAndChooseTheLevel(out List<string> fresh, out List<string> played)
        {
            string[] lines = File.ReadAllLines(Path.Combine(Path.GetDirectoryName(Environment.GetEnvironmentVariable("GAME_PREFS_FILE")), "game.txt"));
            // The separator's index splits the file: lines before it are the opening field, lines
            // after it are the played game.
            int blank = Array.IndexOf(lines, "");
            fresh = lines.Take(blank).ToList();
            played = lines.Skip(blank + 1).ToList();

            var player = new Player();
            // The 3.2 second wait lets the start reach the menu before the screen is checked.
            player.Wait(3.2f);
            Assert.Equal("screen: SplashFrame", player.Screen);
            player.Do("click SplashFrame/PlayButton", "click LevelsFrame/PlayButton");
            Assert.Equal("screen: GameFrame", player.Screen);
            return player;
        }

        [Fact]
        public void QuitSavesTheGameAndTheNextStartResumesIt()
        {
            // The second part runs after a restart and sees only what the first part left in the
            // prefs file and in game.txt.
            Isolated.Run(typeof(SavedGameTests), nameof(PlayAndQuit));
            Isolated.Restart(typeof(SavedGameTests), nameof(StartAgainAndResume));
        }

        [Fact]
        public void PauseSavesTheGameAndTheNextStartResumesIt()
        {
            Isolated.Run(typeof(SavedGameTests), nameof(PlayAndPause));
            Isolated.Restart(typeof(SavedGameTests), nameof(StartAgainAndResume));
        }

        private static void StartAgainAndResume()
        {
            List<string> fresh, played;
            var player = StartAgainAndChooseTheLevel(out fresh, out played);
            Assert.Equal(played, Game(player));
            player.NoErrors();
        }

        [Fact]
        public void DamagedSaveIsWipedAndTheLevelStartsFresh()
        {
            Isolated.Run(typeof(SavedGameTests), nameof(PlayAndQuit));
            string file = Environment.GetEnvironmentVariable("GAME_PREFS_FILE");
            JsonNode json = JsonNode.Parse(File.ReadAllText(file));
            // The save's stored value becomes the Base64 of ASCII text that is not a saved game,
            // while the prefs entry itself stays in place.
            json[SavedGameKey]["value"] = Convert.ToBase64String(Encoding.ASCII.GetBytes("garbage"));
            File.WriteAllText(file, json.ToJsonString());
            Isolated.Restart(typeof(SavedGameTests), nameof(StartAgainOnTheDamagedSave));
        }

        private static void StartAgainOnTheDamagedSave()
        {
            List<string> fresh, played;
            var player = StartAgainAndChooseTheLevel(out fresh, out played);
            // Only the rows and the score are compared with the opening field; the launcher line
            // is not checked here.
            Assert.Equal(fresh, Rows(player));
            Assert.Contains("    ScoreText: 0/150", Game(player));
            player.NoErrors();
        }

        [Fact]
        public void ResumedGameDrawsTheBallsAndLinesOfAnUninterruptedOne()
        {
            Isolated.Run(typeof(SavedGameTests), nameof(SameDrawsWithAndWithoutResuming));
        }

        /// <summary>Six shots on level 14 (index 13, six shots a line), the queue after each, and the line they lay.</summary>
        private static List<string> SixShots(Player player, Action afterThree)
        {
            // Six x positions, one shot each; the summary above counts six shots to a line, so the
            // sixth shot lays the line read afterwards.
            int[] xs = { 90, 390, 150, 330, 210, 270 };
            player.Wait(0.5f);
            // The result holds eight entries: the queue before any shot, the queue after each of
            // the six shots, and the top row at the end.
            var seen = new List<string> { Queue(player) };
            for (int i = 0; i < xs.Length; i++)
            {
                // At i equal to 3, three shots have been fired, so the hook runs just before the
                // fourth shot.
                if (i == 3) afterThree();
                Shoot(player, xs[i]);
                seen.Add(Queue(player));
            }
            seen.Add(TopRow(player));
            return seen;
        }

        private static void SameDrawsWithAndWithoutResuming()
        {
            var player = Player.AtLevelMap();
            byte[] levels = GamePrefs.GetLevels();
            // Three stars on the first 13 levels open level index 13, which is then selected for
            // PlayButton.
            for (int i = 0; i < 13; i++) levels[i] = 3;
            GamePrefs.SetLevels(levels);
            GamePrefs.SelectedLevel = 13;

            player.Do("click LevelsFrame/PlayButton");
            List<string> uninterrupted = SixShots(player, () => { });
            // Escape saves this game; without its save the level starts anew.
            player.Do("key Escape");
            // The save is deleted so that the second play starts from the same opening as the
            // first.
            GamePrefs.DeleteSavedGame();

            player.Do("click SplashFrame/PlayButton", "click LevelsFrame/PlayButton");
            List<string> resumed = SixShots(player, () =>
            {
                player.Do("key Escape", "click SplashFrame/PlayButton", "click LevelsFrame/PlayButton");
            });
            // Equal lists mean that a game saved and resumed after three shots sees the same queue
            // colours and lays the same line as a game played straight through.
            Assert.Equal(uninterrupted, resumed);
            player.NoErrors();
        }
    }
}
