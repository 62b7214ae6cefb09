// Stand-in for the C# names of Hardcodet.Wpf.TaskbarNotification (not to be had here): the
// tray icon itself is H.NotifyIcon.Wpf's TaskbarIcon, which maps the same XAML namespace.
using System;
using H.NotifyIcon;
using H.NotifyIcon.Core;

namespace Hardcodet.Wpf.TaskbarNotification
{
    public enum BalloonIcon { None, Info, Warning, Error }

    public static class TaskbarIconExtensions
    {
        public static void ShowBalloonTip(this TaskbarIcon icon, string title, string message, BalloonIcon symbol)
        {
            icon.ShowNotification(title, message, (NotificationIcon)Enum.Parse(typeof(NotificationIcon), symbol.ToString()));
        }
    }
}
