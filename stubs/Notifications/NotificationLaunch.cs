// Stand-in for a mobile local-notifications plug-in (service, not rebuilt): only reports whether the app was opened from a notification; nothing is scheduled or shown.
namespace Unity.Notifications
{
    public static class NotificationLaunch
    {
        /// <summary>
        /// False unless something marks it: the host or a test sets it before startup when the
        /// launch came from a notification.
        /// </summary>
        public static bool IsOpenedFromNotification { get; set; }
    }
}
