using System;
using Assets.Game.Enums;
using Assets.Game.Machines.DataContracts;
using Assets.Game.Quests;
using Assets.Game.Quests.Enums;
using Assets.Game.Tools;
using Example;
using TMPro;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Quests: the list, progress from playing, claiming a reward with the points bar, the
    /// execute buttons, and when quests come back.
    /// </summary>
    public class QuestTests
    {
        [Fact]
        public void TheQuestListOpensFromTheMenuAndFromTheLossScreen()
        {
            Isolated.Run(typeof(QuestTests), nameof(OpenTheList));
        }

        private static void OpenTheList()
        {
            var player = Player.AtLevelMap();
            player.Do("click LevelsFrame/MenuButton", "click SplashFrame/QuestsButton");
            Assert.Equal("screen: QuestsFrame", player.Screen);
            var list = string.Join("\n", player.Session.Describe(false));
            Assert.Contains("QuestText: Score points: 0 - 1500", list);
            Assert.Contains("QuestText: Combos: 0 - 4", list);
            Assert.Contains("QuestText: Bombs used: 0 - 1", list);
            Assert.Contains("[ExecuteButton]", list);

            player.Do("click QuestsFrame/BackButton", "click SplashFrame/PlayButton", "click LevelsFrame/PlayButton");
            // The loss as the game's own end makes it (playing it out is issue 8's part).
            BallContainer.Instanse.EndGame(true);
            player.Wait(2);
            player.Do("click LoseFrame/QuestButton");
            Assert.Equal("screen: QuestsFrame", player.Screen);
            Assert.Contains("QuestText: Mines exploded: 0 - 40", string.Join("\n", player.Session.Describe(false)));
            player.Do("click QuestsFrame/BackButton");
            Assert.Equal("screen: LoseFrame", player.Screen);
            player.NoErrors();
        }

        [Fact]
        public void PlayingMovesTheScoreAndComboQuestsOn()
        {
            Isolated.Run(typeof(QuestTests), nameof(PlayAMatch));
        }

        private static void PlayAMatch()
        {
            var player = Player.AtLevelMap();
            // Level 1 has a magenta ball at the left of its lowest row and two magentas to shoot:
            // both below it make a chain of three.
            player.Do("click LevelsFrame/PlayButton", "wait 1",
                "press 90 560", "drag 90 560", "release 90 560", "wait 1.5",
                "press 90 560", "drag 90 560", "release 90 560", "wait 3");
            Assert.Contains("ScoreText: 3/", player.Output.ToString());

            player.Do("key Escape", "click SplashFrame/QuestsButton");
            var list = string.Join("\n", player.Session.Describe(false));
            Assert.Contains("QuestText: Score points: 3 - 1500", list);
            Assert.Contains("QuestText: Combos: 1 - 4", list);
            player.NoErrors();
        }

        [Fact]
        public void ACompletedQuestPaysItsRewardAndTheBarCountsUpALevel()
        {
            Isolated.Run(typeof(QuestTests), nameof(ClaimAQuest));
        }

        private static void ClaimAQuest()
        {
            var player = Player.AtLevelMap();
            // 300 points shown, and the score of the day reached.
            QuestPrefs.AppendQuestsPoints(300);
            QuestPrefs.SetShowedQuestsPoints(300);
            var day = QuestPrefs.GetQuestsState().QuestOfTheDayQuest;
            day.SetFromObjectives(day.ToObjectives);

            player.Do("click LevelsFrame/MenuButton");
            Assert.Equal("1", Session.Find("SplashFrame/QuestControl/CountText").GetComponent<TextMeshProUGUI>().text);
            player.Do("click SplashFrame/QuestsButton", "click CompleteButton", "wait 2");
            Assert.Equal(900, CurrencyTool.Currency.GetValue(CurrencyType.Coins));
            Assert.Equal(1100, QuestPrefs.GetQuestsPoints());
            Assert.DoesNotContain("Quest of the day", string.Join("\n", player.Session.Describe(false)));

            // The bar has counted up past 1000 points into the second level.
            Assert.Equal(1100, QuestPrefs.GetShowedQuestsPoints());
            Assert.Equal("2", Session.Find("Popups/QuestScore/QuestLevelText").GetComponent<TextMeshProUGUI>().text);
            Assert.EndsWith(">100</color>/1200", Session.Find("Popups/QuestScore/QuestPointText").GetComponent<TextMeshProUGUI>().text);
            player.NoErrors();
        }

        [Fact]
        public void ExecuteButtonsOpenTheRatingLinkAndPlayTheLevel()
        {
            Isolated.Run(typeof(QuestTests), nameof(ExecuteQuests));
        }

        private static void ExecuteQuests()
        {
            var player = Player.AtLevelMap();
            // Level 1 won with one star.
            var levels = GamePrefs.GetLevels();
            levels[0] = 1;
            GamePrefs.SetLevels(levels);
            var state = QuestPrefs.GetQuestsState();

            player.Do("click LevelsFrame/MenuButton", "click SplashFrame/QuestsButton");
            Assert.Contains("QuestText: Level: 1", string.Join("\n", player.Session.Describe(false)));
            // Rate us, then the level to win with three stars.
            player.Do("click ExecuteButton");
            Assert.True(state.RateUsQuest.IsCompleted());
            Assert.Equal(1, player.Session.Describe(false)[1].Split("[CompleteButton]").Length - 1);
            player.Do("click ExecuteButton");
            Assert.Equal("screen: GameFrame", player.Screen);
            Assert.Equal(0, GamePrefs.SelectedLevel);
            player.NoErrors();
        }

        [Fact]
        public void QuestRules()
        {
            Isolated.Run(typeof(QuestTests), nameof(Rules));
        }

        private static void Rules()
        {
            var state = QuestPrefs.GetQuestsState();
            var day = state.QuestOfTheDayQuest;
            Assert.Contains(day, state.GetQuests());

            // Progress stops at the target, and a completed quest is listed first.
            state.OnScoreChanged(5000);
            Assert.Equal(1500, day.FromObjectives);
            Assert.Same(day, state.GetQuests()[0]);

            // A claimed quest is gone until the Quests wait (3 hours) has passed; the next one
            // of the day counts destroyed balls of one colour.
            day.Complete();
            Assert.DoesNotContain(day, state.GetQuests());
            day.PrevCompletedDate = DateTime.Now.AddSeconds(-10790);
            Assert.DoesNotContain(day, state.GetQuests());
            day.PrevCompletedDate = DateTime.Now.AddSeconds(-10800);
            Assert.Contains(day, state.GetQuests());
            Assert.Equal(1, day.Index);
            Assert.Equal(QuestOfTheDayType.Balls, day.GetQuestOfTheDayType());
            var counter = new DestroyBallCounter();
            counter.OnBallsDestroyed(day.GetBallIndex(), 7);
            counter.OnBallsDestroyed(day.GetBallIndex() + 1, 5);
            counter.ApplyToQuest();
            state.OnScoreChanged(100);
            Assert.Equal(7, day.FromObjectives);

            // Rating is asked once: a claimed rate-us quest never returns.
            state.RateUsQuest.OnExecuted();
            state.RateUsQuest.Complete();
            state.RateUsQuest.PrevCompletedDate = DateTime.Now.AddDays(-30);
            Assert.DoesNotContain(state.RateUsQuest, state.GetQuests());
        }
    }
}
