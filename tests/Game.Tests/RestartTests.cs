using System;
using System.IO;
using Assets.Game.Quests;
using Assets.Game.Tools;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Quests, the gift day and time, and the chests are kept in the progress file, so a second
    /// start goes on from where the first one stopped.
    /// </summary>
    public class RestartTests
    {
        [Fact]
        public void QuestsGiftAndChestsSurviveARestart()
        {
            Isolated.Run(typeof(RestartTests), nameof(FirstStart));
            Isolated.Restart(typeof(RestartTests), nameof(SecondStart));
        }

        private static void FirstStart()
        {
            var player = Player.AtLevelMap();
            // Some score for the quest of the day, the first gift taken, the stars chest opened,
            // and page 11's chest (its page being played) opened.
            QuestPrefs.GetQuestsState().OnScoreChanged(3);
            QuestPrefs.OnGiftGet();
            PokemonTool.SetNextStarsChest();
            var levels = GamePrefs.GetLevels();
            for (int i = 0; i < 174; i++) levels[i] = 3;
            GamePrefs.SetLevels(levels);
            PokemonTool.SetPageAsOpened(11);
            player.Do("quit");
        }

        private static void SecondStart()
        {
            var player = new Player();
            player.Wait(3.2f);
            Assert.Equal("screen: SplashFrame", player.Screen);
            Assert.Equal(1, QuestPrefs.GetNextGiftDay());
            // The second gift's half hour, less the 10% of the GiftSpeed creature found on page 6.
            Assert.Contains("TimeText: 00:26:", player.Output.ToString());

            player.Do("click SplashFrame/QuestsButton");
            Assert.Contains("QuestText: Score points: 3 - 1500", string.Join("\n", player.Session.Describe(false)));

            player.Do("click QuestsFrame/BackButton", "click SplashFrame/PlayButton", "click LevelsFrame/HiddenPokemon/ChestBtn");
            Assert.Contains("StarsCountText: 42 / 41", player.Output.ToString());
            Assert.Contains("not clickable: LevelsFrame/HiddenPokemon/ChestBtn", player.Output.ToString());
            Assert.Contains("TimeText: 02:59:", player.Output.ToString());
            Assert.Equal(1, PokemonTool.StarsChest.GetValue().Index);
            player.NoErrors();
        }
    }
}
