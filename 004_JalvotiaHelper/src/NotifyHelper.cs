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
            icon.Visible = true;
            // Show does not restore the minimized state, so the window can reappear still
            // minimized.
            icon.MouseDoubleClick += (s, e) => { win.Show(); };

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
