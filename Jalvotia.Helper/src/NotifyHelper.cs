using System.Windows;
using System.Windows.Controls;

namespace Jalvotia.Helper
{
    /// <summary>
    /// 通知帮助类
    /// </summary>
    public class NotifyHelper
    {
        /// <summary>
        /// 设置窗体
        /// </summary>
        /// <param name="win">窗体</param>
        public static void SetNotify(Window win)
        {
            System.Windows.Forms.NotifyIcon icon = new System.Windows.Forms.NotifyIcon();
            icon.BalloonTipText = win.Title;
            icon.Text = win.Title;
            icon.Icon = System.Drawing.SystemIcons.Application;
            icon.Visible = true;
            // Show alone leaves the window minimized, so the state is restored too.
            icon.MouseDoubleClick += (s, e) => { win.Show(); win.WindowState = WindowState.Normal; };
            win.Closed += (s, e) => icon.Dispose();

            // The timeout is in milliseconds; Windows may enforce its own minimum display time.
            icon.ShowBalloonTip(1000);

            win.StateChanged += (s, e) =>
            {
                if (win.WindowState == WindowState.Minimized)
                    win.Hide();
            };

        }

    }
}
