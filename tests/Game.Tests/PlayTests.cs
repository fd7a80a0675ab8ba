/*
 * Plays levels from the level map. Each body is a private static method that Isolated.Run finds by
 * name through reflection, so renaming one means renaming its nameof too, and it runs in a fresh
 * copy with its own prefs file. Before or during play a body sets saved progress, currencies,
 * upgrade levels or the points bar directly. It then drives the session with clicks, presses and
 * waits, and checks the described screen, BallCollection counts, QueueBoard, PointBar and
 * currencies. Every body ends with NoErrors, so an error or exception the game logs fails it even
 * when the other checks pass.
 */
using System.Linq;
using Assets.Game.Contracts;
using Assets.Game.Enums;
using Assets.Game.Machines;
using Assets.Game.Queue;
using Assets.Game.Tools;
using Assets.Game.UI.Controls.Animations;
using Assets.Game.UI.Frames;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB.Enums;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Playing a level at the start. Level 1 is seeded (its layout and colours are the same on
    /// every run): its lowest row starts with a magenta ball at the left, and the launcher and the
    /// first queue ball are magenta too.
    /// </summary>
    public class PlayTests
    {
        [Fact]
        public void LevelMapBrowsesReachedPagesAndStartsUnlockedLevels()
        {
            Isolated.Run(typeof(PlayTests), nameof(BrowseAndStart));
        }

        private static void BrowseAndStart()
        {
            var player = Player.AtLevelMap();
            // Indexes 0 to 15 hold levels 1 to 16; giving each one star makes level 17 the next
            // unplayed one, so the map opens on the page "17 - 32".
            var levels = GamePrefs.GetLevels();
            for (int i = 0; i < 16; i++) levels[i] = 1;
            GamePrefs.SetLevels(levels);
            // The map is left through its menu and reopened with the splash PlayButton, so it is
            // rebuilt from the prefs just set.
            player.Do("click LevelsFrame/MenuButton", "click SplashFrame/PlayButton");
            Assert.Contains("    PageText: 17 - 32", player.Session.Describe(false));
            // Right stays on "17 - 32" because no page past the one holding the next unplayed
            // level is reached.
            player.Do("click LevelsFrame/RightButton");
            Assert.Contains("    PageText: 17 - 32", player.Session.Describe(false));
            player.Do("click LevelsFrame/LeftButton");
            Assert.Contains("    PageText: 1 - 16", player.Session.Describe(false));

            // A tile past the first unplayed level does nothing; a played one starts its level.
            player.Do("click LevelsFrame/RightButton", "click LevelsFrame/ComboBox/Level5");
            Assert.Equal("screen: LevelsFrame", player.Screen);
            // Tiles are named by their place on the page, so Level0 on the first page is level 1,
            // and SelectedLevel is zero-based: it reads 0.
            player.Do("click LevelsFrame/LeftButton", "click LevelsFrame/ComboBox/Level0");
            Assert.Equal("screen: GameFrame", player.Screen);
            Assert.Equal(0, GamePrefs.SelectedLevel);
            // The 1.5 seconds let the field and the queue appear before the screen is described.
            player.Wait(1.5f);

            // Describe(true) adds the field's lines, such as the "row y=" lines counted below, to
            // the texts that Describe(false) gives.
            var screen = player.Session.Describe(true);
            Assert.Contains("    ScoreText: 0/150", screen);
            Assert.Contains("    stars lit: 0", screen);
            Assert.NotNull(QueueBoard.Instanse.SelectedBall);
            // The level starts with four balls in the queue and four rows on the field.
            Assert.Equal(4, QueueBoard.Instanse._queue.Count);
            Assert.Equal(4, screen.Count(line => line.StartsWith("    row y=")));
            player.NoErrors();
        }

        [Fact]
        public void ShotsJoinTheFieldAndAGroupOfThreeBursts()
        {
            Isolated.Run(typeof(PlayTests), nameof(ShootAndBurst));
        }

        private static void ShootAndBurst()
        {
            var player = Player.AtLevelMap();
            player.Do("click LevelsFrame/PlayButton");
            player.Wait(1.5f);
            // The field's ball count before any shot; each later count is checked against it.
            int balls = BallCollection.GameCount;

            // Released below the launcher: no shot.
            player.Do("press 240 300", "release 240 50");
            // An unchanged count shows that no ball was fired.
            Assert.Equal(balls, BallCollection.GameCount);

            // Aimed at the left wall: the laser bounces off it while the button is held.
            player.Do("press 100 600", "drag 60 300");
            // The laser line is read while the button is still held; the shot only leaves on the
            // release that follows.
            Assert.Contains(player.Session.Describe(true), line => line.StartsWith("    laser to: 30,") && line.Contains("->"));

            // Two magenta shots next to the magenta ball at the left: the three burst.
            player.Do("release 100 600");
            player.Wait(1f);
            // The first magenta shot joins the field: one ball more.
            Assert.Equal(balls + 1, BallCollection.GameCount);
            player.Do("press 90 560", "release 90 560");
            player.Wait(1f);
            // The second shot makes three magentas touching, and all three go: balls + 1 + 1 - 3 =
            // balls - 1. Each burst ball scores a point, so the score is 3.
            Assert.Equal(balls - 1, BallCollection.GameCount);
            Assert.Equal(3, BallContainer.Instanse.PointBar.GetScore());
            Assert.Contains("    floating score: 3", player.Session.Describe(true));
            Assert.Contains("ScoreText: 3/150", player.Output.ToString());
            player.NoErrors();
        }

        [Fact]
        public void QueueBallsSwapWhileSwitchesRemain()
        {
            Isolated.Run(typeof(PlayTests), nameof(Swap));
        }

        private static void Swap()
        {
            var player = Player.AtLevelMap();
            // BallSwitcher at level 0 sets how many switches the level gives, and so how many
            // times the loop runs.
            PokemonTool.UpgradeLevel.SetValue(PokemonType.BallSwitcher, 0);
            player.Do("click LevelsFrame/PlayButton");
            player.Wait(1.5f);
            int switches = PokemonTool.GetCurrentLevelSkillValue(PokemonType.BallSwitcher);
            Assert.Contains("    SwitchCountText: " + switches, player.Session.Describe(false));

            for (int i = 0; i < switches; i++)
            {
                var current = QueueBoard.Instanse.SelectedBall.TypeId;
                // The second queue ball is kept as an object, so the check below shows this same
                // ball took the selected colour and was not replaced.
                var second = QueueBoard.Instanse._queue[1];
                var other = second.TypeId;
                // A tap at 360,77 swaps the colours of the selected ball and the second queue
                // ball, using one switch.
                player.Do("press 360 77", "release 360 77");
                Assert.Equal(other, QueueBoard.Instanse.SelectedBall.TypeId);
                Assert.Equal(current, second.TypeId);
            }
            Assert.Contains("    SwitchCountText: 0", player.Session.Describe(false));

            // None left: the colours stay and the counter flashes.
            var kept = QueueBoard.Instanse.SelectedBall.TypeId;
            player.Do("press 360 77");
            // The flash is checked while the button is still down, before the release.
            Assert.True(QueueBoard.Instanse.SwitchNotExistsAnimation.enabled);
            player.Do("release 360 77");
            Assert.Equal(kept, QueueBoard.Instanse.SelectedBall.TypeId);
            player.NoErrors();
        }

        [Fact]
        public void BoostersArmTheShotAndAtZeroOpenTheShopOverTheBoard()
        {
            Isolated.Run(typeof(PlayTests), nameof(Boosters));
        }

        private static void Boosters()
        {
            var player = Player.AtLevelMap();
            PokemonTool.UpgradeLevel.SetValue(PokemonType.FireBoom, 0);
            player.Do("click LevelsFrame/PlayButton");
            player.Wait(1.5f);
            float bombs = CurrencyTool.Currency.GetValue(CurrencyType.Bomb);

            // The menu button opens the button controller; BombButton turns the selected ball into
            // a SpecBomb.
            player.Do("click GameFrame/MenuButton", "click GameFrame/ButtonController/BombButton");
            Assert.Equal(SpecState.SpecBomb, QueueBoard.Instanse.SelectedBall.SpecState);
            // Firing the armed ball spends one bomb from the currency.
            player.Do("press 240 600", "release 240 600");
            Assert.Equal(bombs - 1, CurrencyTool.Currency.GetValue(CurrencyType.Bomb));

            CurrencyTool.Currency.SetValue(CurrencyType.Bomb, 0);
            // The wait lets the bomb shot settle before the next try.
            player.Wait(1f);
            player.Do("click GameFrame/MenuButton", "click GameFrame/ButtonController/BombButton");
            Assert.Equal("screen: ShopPokemonFrame", player.Screen);
            // With no bombs left the shop opens over the board and the field is frozen; leaving
            // the shop unfreezes it.
            Assert.True(BallCollection.IsFreeze);
            player.Do("click ShopPokemonFrame/BackButton");
            Assert.Equal("screen: GameFrame", player.Screen);
            Assert.False(BallCollection.IsFreeze);
            player.NoErrors();
        }

        [Fact]
        public void BoomButtonDestroysOnlyTheSpecialBalls()
        {
            Isolated.Run(typeof(PlayTests), nameof(Boom));
        }

        private static void Boom()
        {
            var player = Player.AtLevelMap();
            player.Do("click LevelsFrame/PlayButton");
            player.Wait(1.5f);
            // A row is released by the next one, so its balls can be awarded; a bomb is awarded
            // as a long chain awards it.
            BallContainer.Instanse.AppendLine(false);
            player.Wait(2f);
            DestroyBallMachine.Instanse.AppendRandomBall(SpecState.Bomb);
            // Only the ids are kept, because a destroyed ball leaves a null at its id in
            // BallCollection.Balls. Kinematic balls and those not in the Game state are left out.
            var specials = BallCollection.Balls.Where(b => b != null && b.State == BallState.Game && b.SpecState != SpecState.Simple && !b.IsKinematic)
                .Select(b => new { b.Id }).ToList();
            var plain = BallCollection.Balls.Where(b => b != null && b.State == BallState.Game && b.SpecState == SpecState.Simple && !b.IsKinematic)
                .Select(b => new { b.Id }).ToList();
            Assert.NotEmpty(specials);
            Assert.True(GameFrame.Instanse.ShowBoomButton());

            player.Do("click GameFrame/BoomButton");
            player.Wait(1.5f);
            Assert.All(specials, ball => Assert.Null(BallCollection.Balls[ball.Id]));
            // The bombs take their neighbours with them; the other plain balls stay.
            int left = plain.Count(ball => BallCollection.Balls[ball.Id] != null);
            // At least one plain ball must be gone, and at most seven for each special ball.
            Assert.InRange(left, plain.Count - 7 * specials.Count, plain.Count - 1);
            player.NoErrors();
        }

        [Fact]
        public void WonLevelStoresItsStarsAndCreditsTheCoins()
        {
            Isolated.Run(typeof(PlayTests), nameof(Win));
        }

        /// <summary>Level 1 from the map, won with three stars by a last burst of three.</summary>
        private static void WinLevelOne(Player player)
        {
            player.Do("click LevelsFrame/PlayButton");
            player.Wait(1.5f);
            // The bar is three short of full; the burst of three fills it and ends the level.
            BallContainer.Instanse.PointBar.SetScore(147);
            // The same two shots as in ShootAndBurst: the first lands beside the left magenta and
            // the second bursts the three.
            player.Do("press 100 600", "release 100 600");
            player.Wait(1f);
            player.Do("press 90 560", "release 90 560");
        }

        private static void Win()
        {
            var player = Player.AtLevelMap();
            float coins = CurrencyTool.Currency.GetValue(CurrencyType.Coins);
            WinLevelOne(player);
            // Six seconds take the level through its end to the win screen.
            player.Wait(6f);

            // The end also fires the specials left on the field, so the score may pass 150.
            int score = BallContainer.Instanse.PointBar.GetScore();
            Assert.Equal("screen: WinFrame", player.Screen);
            // Index 0 holds level 1, now stored with three stars.
            Assert.Equal(3, GamePrefs.GetLevels()[0]);
            Assert.Contains("    ScoreText: " + score, player.Session.Describe(false));
            // The coins credited equal the final score, whatever the specials added at the end.
            Assert.Equal(coins + score, CurrencyTool.Currency.GetValue(CurrencyType.Coins));

            player.Do("click WinFrame/LevelsButton");
            // After the win level 1 shows three stars, level 2 is selected as the next one and
            // level 3 is still locked.
            Assert.Contains("tiles: 1(***) 2(selected) 3(locked)", string.Join("\n", player.Session.Describe(false)));
            player.NoErrors();
        }

        [Fact]
        public void LeavingTheWinScreenAtOncePaysTheWinOnce()
        {
            Isolated.Run(typeof(PlayTests), nameof(WinAndLeaveAtOnce));
        }

        private static void WinAndLeaveAtOnce()
        {
            var player = Player.AtLevelMap();
            float coins = CurrencyTool.Currency.GetValue(CurrencyType.Coins);
            float sapphires = CurrencyTool.Currency.GetValue(CurrencyType.Sapphire);
            WinLevelOne(player);
            while (player.Screen != "screen: WinFrame") player.Wait(0.1f);
            player.Do("click WinFrame/LevelsButton");
            Assert.Equal("screen: LevelsFrame", player.Screen);
            int score = BallContainer.Instanse.PointBar.GetScore();
            Assert.Equal(coins + score, CurrencyTool.Currency.GetValue(CurrencyType.Coins));
            // The win also pays three sapphires.
            Assert.Equal(sapphires + 3, CurrencyTool.Currency.GetValue(CurrencyType.Sapphire));
            // Back on the win screen and off again: nothing is paid twice.
            player.Do("key Escape", "wait 3", "click WinFrame/MenuButton");
            Assert.Equal(coins + score, CurrencyTool.Currency.GetValue(CurrencyType.Coins));
            player.NoErrors();
        }

        [Fact]
        public void FieldReachingTheLauncherLosesTheLevel()
        {
            Isolated.Run(typeof(PlayTests), nameof(ReachTheLauncher));
        }

        /// <summary>
        /// The launcher's zone is moved up to touch only the bottom-left ball of level 2's field,
        /// which hangs in one joined group with all the others.
        /// </summary>
        private static void ReachTheLauncher()
        {
            var player = Player.AtLevelMap();
            var levels = GamePrefs.GetLevels();
            // With level 1 played once, the map's PlayButton starts level 2.
            levels[0] = 1;
            GamePrefs.SetLevels(levels);
            player.Do("click LevelsFrame/MenuButton", "click SplashFrame/PlayButton", "click LevelsFrame/PlayButton");
            player.Wait(1.5f);
            var field = BallCollection.Balls.Where(ball => ball != null && ball.State == BallState.Game).ToList();
            // The lowest ball's y marks the bottom row; balls within 10 units of it count as part
            // of that row.
            float bottom = field.Min(ball => ball.GetWorldPosition().y);
            // Of that row the leftmost ball is the corner ball the zone is moved to touch.
            var corner = field.Where(ball => ball.GetWorldPosition().y < bottom + 10).OrderBy(ball => ball.GetWorldPosition().x).First();
            var zone = Session.Find("BallSourceZone");
            // The zone sits 3.5 ball sizes left of the corner ball and half a ball below the
            // bottom row, keeping its own z.
            zone.position = new Vector3(corner.GetWorldPosition().x - 3.5f * SceneBuilder.BallSize, bottom - 0.5f * SceneBuilder.BallSize, zone.position.z);
            // Three seconds let the touch end the level on the lose screen.
            player.Wait(3f);
            Assert.Equal("screen: LoseFrame", player.Screen);
            player.NoErrors();
        }

        [Fact]
        public void LostLevelPastTheFirstPageCostsAHeart()
        {
            Isolated.Run(typeof(PlayTests), nameof(Lose));
        }

        private static void Lose()
        {
            var player = Player.AtLevelMap();
            // Levels 1 to 29 played: level 30, a time level, is the next one.
            var levels = GamePrefs.GetLevels();
            // Indexes 0 to 28 are levels 1 to 29, so level 30, a time level, is the next one the
            // map starts.
            for (int i = 0; i < 29; i++) levels[i] = 1;
            GamePrefs.SetLevels(levels);
            player.Do("click LevelsFrame/MenuButton", "click SplashFrame/PlayButton", "click LevelsFrame/PlayButton");
            Assert.Equal("screen: GameFrame", player.Screen);
            int hearts = GamePrefs.GetCurrentHearts();
            // One second left on the time level's clock; the three-second wait runs it out.
            BallContainer.Instanse.PointBar.Seconds = 1;
            player.Wait(3f);

            Assert.Equal("screen: LoseFrame", player.Screen);
            Assert.Contains("    LevelText: Level 30", player.Session.Describe(false));
            // Level 30 is past the first page, so the loss costs one heart.
            Assert.Equal(hearts - 1, GamePrefs.GetCurrentHearts());

            player.Do("click LoseFrame/QuestButton");
            Assert.Equal("screen: QuestsFrame", player.Screen);
            player.Do("click QuestsFrame/BackButton", "click LoseFrame/ReplayButton");
            Assert.Equal("screen: GameFrame", player.Screen);
            // The replay restarts the level with a score of zero.
            Assert.Contains(player.Session.Describe(false), line => line.StartsWith("    ScoreText: 0/"));

            // Losing the last heart: a start opens the out-of-hearts screen instead.
            CurrencyTool.Currency.SetValue(CurrencyType.Hearts, 1);
            // With a single heart left, this timed-out loss takes it, leaving zero.
            BallContainer.Instanse.PointBar.Seconds = 1;
            player.Wait(3f);
            Assert.Equal(0, GamePrefs.GetCurrentHearts());
            player.Do("click LoseFrame/ReplayButton");
            // With no hearts the replay opens the out-of-hearts screen and not the level.
            Assert.Equal("screen: HeartsLossFrame", player.Screen);
            player.NoErrors();
        }
    }
}
