using Unity.Notifications;

namespace Assets.Game.Tools
{
    /// <summary>
    /// Startup step: reports a launch from a notification to analytics.
    /// </summary>
    public static class NotificationTool
    {
        public static void CheckNotifications()
        {
            if (NotificationLaunch.IsOpenedFromNotification)
            {
                FirebaseTool.OnOpenedFromNotification();
            }
        }
    }
}
