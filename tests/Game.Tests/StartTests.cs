/*
 * Starts a new player at the level map, checks the first page and its play button, then plays and
 * expects the game screen with a score from 0 and a launcher line.
 */
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void NewPlayerReachesTheLevelMapAndALevel()
        {
            Isolated.Run(typeof(StartTests), nameof(ReachLevelMapAndPlay));
        }

        private static void ReachLevelMapAndPlay()
        {
            var player = Player.AtLevelMap();
            string map = player.Output.ToString();
            // The first page covers levels 1 to 16.
            Assert.Contains("PageText: 1 - 16", map);
            Assert.Contains("[PlayButton]", map);

            player.Do("click LevelsFrame/PlayButton");
            Assert.Equal("screen: GameFrame", player.Screen);
            Assert.Contains("ScoreText: 0/", player.Output.ToString());
            Assert.Contains("launcher: ", player.Output.ToString());
            player.NoErrors();
        }
    }
}
