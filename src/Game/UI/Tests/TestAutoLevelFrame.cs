namespace Assets.Game.UI.Tests
{
    /// <summary>
    /// Switches of the auto-play test harness; nothing in the game sets them, so both stay false.
    /// IsTest makes BallContainer.EndGame skip the result bookkeeping; IsDisableEndGame stops
    /// DestroyBallMachine and BallSourceBehaviour from ending the game.
    /// </summary>
    public static class TestAutoLevelFrame
    {
        public static bool IsTest;
        public static bool IsDisableEndGame;
    }
}
