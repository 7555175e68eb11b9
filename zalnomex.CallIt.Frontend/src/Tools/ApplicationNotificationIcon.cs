using System.Drawing;
using System.Windows.Forms;

namespace zalnomex.CallIt.Frontend.Tools
{
    /// <summary>
    /// The application's one tray icon with its menu and balloon tips.
    /// </summary>
    public class ApplicationNotificationIcon
    {
        private static readonly ApplicationNotificationIcon current = new ApplicationNotificationIcon();
        private readonly NotifyIcon _notifyIcon = new NotifyIcon();

        public static ApplicationNotificationIcon Current
        {
            get { return current; }
        }

        public Icon Icon
        {
            get { return _notifyIcon.Icon; }
            set { _notifyIcon.Icon = value; }
        }

        public string Text
        {
            get { return _notifyIcon.Text; }
            set { _notifyIcon.Text = value; }
        }

        public ContextMenu ContextMenu
        {
            get { return _notifyIcon.ContextMenu; }
            set { _notifyIcon.ContextMenu = value; }
        }

        public bool Visible
        {
            get { return _notifyIcon.Visible; }
        }

        public event MouseEventHandler MouseClick
        {
            add { _notifyIcon.MouseClick += value; }
            remove { _notifyIcon.MouseClick -= value; }
        }

        public void Show()
        {
            _notifyIcon.Visible = true;
        }

        public void Close()
        {
            _notifyIcon.Visible = false;
            _notifyIcon.Dispose();
        }

        public void ShowBalloonTip(int timeout, string title, string text, ToolTipIcon icon)
        {
            _notifyIcon.ShowBalloonTip(timeout, title, text, icon);
        }
    }
}
